/*
 * Reads permission-test results from a JSON file, or from every file inside a zip archive, and
 * stores each result set in the database. Execute picks the route by file extension.
 * ParseAndSaveResults turns one file into results through the categories retriever and the
 * extractor, and the saver writes them tagged with the Version argument. The class is marked for
 * the interceptor registered as LoggingInterceptor.
 */
using System.IO;
using Autofac.Extras.DynamicProxy2;
using MoreLinq;

namespace RaltaZa.Runners.PermissionTestParser
{
    [Intercept("LoggingInterceptor")]
    public class PermissionTestParserRunner : IRunner
    {
        private readonly IPermissionTestCategoriesRetriever m_PermissionTestCategoriesRetriever;
        private readonly IPermissionTestParserArgs m_PermissionTestParserArgs;
        private readonly IPermissionTestResultExtractor m_PermissionTestResultExtractor;
        private readonly IPermissionTestResultToDatabaseSaver m_PermissionTestResultToDatabaseSaver;
        private readonly IZipFileExtractor m_ZipFileExtractor;


        public PermissionTestParserRunner(IPermissionTestParserArgs permissionTestParserArgs,
                                          IPermissionTestCategoriesRetriever permissionTestCategoriesRetriever,
                                          IPermissionTestResultExtractor permissionTestResultExtractor,
                                          IPermissionTestResultToDatabaseSaver permissionTestResultToDatabaseSaver,
                                          IZipFileExtractor zipFileExtractor)
        {
            m_PermissionTestParserArgs = permissionTestParserArgs;
            m_PermissionTestCategoriesRetriever = permissionTestCategoriesRetriever;
            m_PermissionTestResultExtractor = permissionTestResultExtractor;
            m_PermissionTestResultToDatabaseSaver = permissionTestResultToDatabaseSaver;
            m_ZipFileExtractor = zipFileExtractor;
        }

        public void Execute()
        {
            string artifactPermissionPath = m_PermissionTestParserArgs.ArtifactPermissionPath;

            // The extension check is exact and case-sensitive: results.zip goes through
            // extraction, while results.ZIP or results.json is parsed directly as JSON.
            if (Path.GetExtension(artifactPermissionPath) != ".zip")
            {
                ParseAndSaveResults(artifactPermissionPath);
            }
            else
            {
                // Every extracted file, at any folder depth, is parsed as JSON in turn; an
                // exception from one file stops the remaining ones.
                m_ZipFileExtractor.GetExtractedFiles(artifactPermissionPath).ForEach(ParseAndSaveResults);
            }
        }

        /// <summary>
        /// Each file yields one batch, and all of its results are saved with the same Version
        /// value.
        /// </summary>
        private void ParseAndSaveResults(string fullName)
        {
            var categories = m_PermissionTestCategoriesRetriever.RetrieveTestCategories(fullName);
            var permissionTestResult = m_PermissionTestResultExtractor.Extract(categories);

            m_PermissionTestResultToDatabaseSaver.SavePermissionTestResultToDatabase(permissionTestResult,
                                                                                     m_PermissionTestParserArgs.Version);
        }

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
