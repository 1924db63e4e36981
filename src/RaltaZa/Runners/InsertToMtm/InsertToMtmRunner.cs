/*
 * Pushes test results into MTM. It clears the configured results folder, hands that same path to
 * the insert block, and then updates test outcomes for the "Trunk" branch.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Cleanups;
using RaltaZa.Blocks.Tests.Mtm;

namespace RaltaZa.Runners.InsertToMtm
{
    [Intercept("LoggingInterceptor")]
    public class InsertToMtmRunner : IRunner
    {
        private readonly IInsertToMtmArgs m_Args;
        private readonly IDeleteFolderBlock m_DeleteFolderBlock;
        private readonly IInsertTestResultsToMtmBlock m_InsertTestResultsToMtmBlock;
        public readonly IMtmCustomFieldsUpdater m_MtmCustomFieldsUpdater;


        public InsertToMtmRunner(IInsertTestResultsToMtmBlock insertTestResultsToMtmBlock, IInsertToMtmArgs args, IDeleteFolderBlock deleteFolderBlock, IMtmCustomFieldsUpdater mtmCustomFieldsUpdater)
        {
            m_InsertTestResultsToMtmBlock = insertTestResultsToMtmBlock;
            m_Args = args;
            m_DeleteFolderBlock = deleteFolderBlock;
            m_MtmCustomFieldsUpdater = mtmCustomFieldsUpdater;
        }

        /// <summary>
        /// The steps run in a fixed order: the delete block runs on MtmResultsFolder first, then
        /// InsertResults gets the same path, then the custom-field update runs.
        /// </summary>
        public void Execute()
        {
            m_DeleteFolderBlock.Delete(m_Args.MtmResultsFolder);
            m_InsertTestResultsToMtmBlock.InsertResults(m_Args.MtmResultsFolder);
            // The branch name is hard-coded, so every run updates the "Trunk" outcome whatever the
            // arguments are.
            m_MtmCustomFieldsUpdater.UpdateTestOutcome("Trunk");
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
