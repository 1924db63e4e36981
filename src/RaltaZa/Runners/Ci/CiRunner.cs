/*
 * Runs the continuous-integration build as one fixed sequence of injected blocks, all driven from
 * Execute. The whole sequence runs inside the delegate handed to the failure-mail wrapper's
 * WrapAction. First it refreshes workspaces, kills processes, clears old output and pulls dev. It
 * then picks the version to build from the patch comparison and stamps assembly version files.
 * Next it cleans JS, verifies CSS, compiles, minifies and validates test names. A finally block
 * restores the stamped files whether or not those steps succeed. The Intercept attribute routes
 * calls through the interceptor registered as LoggingInterceptor.
 */
using System.IO;
using Autofac.Extras.DynamicProxy2;
using MoreLinq;
using RaltaZa.Blocks;
using RaltaZa.Blocks.Cleanups;
using RaltaZa.Blocks.Compile;
using RaltaZa.Blocks.Compressor;
using RaltaZa.Blocks.Pitcher;
using RaltaZa.Blocks.VerifyAllCss;
using RaltaZa.Blocks.Versions;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;

namespace RaltaZa.Runners.Ci
{
    [Intercept("LoggingInterceptor")]
    public class CiRunner : IRunner
    {
        private readonly ICiArgs m_Args;
        private readonly ITfsWorkspacesRefresh m_TfsWorkspacesRefresh;
        private readonly IUpdateVersionInAssemblyFilesBlock m_UpdateVersionInAssemblyFilesBlock;
        private readonly INeedPatchBlock m_NeedPatchBlock;
        private readonly IDeleteFolderBlock m_DeleteFolder;
        private readonly ICompileBlock m_CompileBlock;
        private readonly ICompressorBlock m_CompressorBlock;
        private readonly IPrepare3RdPartyBlock m_Prepare3RdPartyBlock;
        private readonly IKillTorlatoProcessesBlock m_KillQualiProcessesBlock;
        private readonly IVerifyAllCssBlock m_VerifyAllCssBlock;
        private readonly IJsTrashBlock m_JsTrashBlock;
        private readonly ITestWithTooLongNameValidator m_TestWithTooLongNameValidator;
        private readonly IPitcherBlock m_PitcherBlock;
        private readonly ISendMailOnRaltaZaFailed m_SendMailOnRaltaZaFailed;

        public CiRunner(ICiArgs args,
                        ITfsWorkspacesRefresh tfsWorkspacesRefresh,
                        IUpdateVersionInAssemblyFilesBlock updateVersionInAssemblyFilesBlock,
                        INeedPatchBlock needPatchBlock,
                        IDeleteFolderBlock deleteFolder,
                        ICompileBlock compileBlock,
                        ICompressorBlock compressorBlock,
                        IPrepare3RdPartyBlock prepare3rdPartyBlock,
                        IKillTorlatoProcessesBlock killQualiProcessesBlock,
                        IVerifyAllCssBlock verifyAllCssBlock,
                        IJsTrashBlock jsTrashBlock,
                        ITestWithTooLongNameValidator testWithTooLongNameValidator,
                        IPitcherBlock pitcherBlock,
                        ISendMailOnRaltaZaFailed sendMailOnRaltaZaFailed)
        {
            m_Args = args;
            m_TfsWorkspacesRefresh = tfsWorkspacesRefresh;
            m_UpdateVersionInAssemblyFilesBlock = updateVersionInAssemblyFilesBlock;
            m_NeedPatchBlock = needPatchBlock;
            m_DeleteFolder = deleteFolder;
            m_CompileBlock = compileBlock;
            m_CompressorBlock = compressorBlock;
            m_Prepare3RdPartyBlock = prepare3rdPartyBlock;
            m_KillQualiProcessesBlock = killQualiProcessesBlock;
            m_VerifyAllCssBlock = verifyAllCssBlock;
            m_JsTrashBlock = jsTrashBlock;
            m_TestWithTooLongNameValidator = testWithTooLongNameValidator;
            m_PitcherBlock = pitcherBlock;
            m_SendMailOnRaltaZaFailed = sendMailOnRaltaZaFailed;
        }
        
        public void Execute()
        {
            // Every step, including those before the try, runs inside this delegate, so a failure
            // in the refresh, kill, delete, pull or patch check also passes through WrapAction.
            m_SendMailOnRaltaZaFailed.WrapAction(() =>
            {
                m_TfsWorkspacesRefresh.Run();

                m_KillQualiProcessesBlock.Kill();

                // Clears the flavor-less binaries folder before anything is pulled or compiled.
                m_DeleteFolder.Delete(m_Args.BinariesWithoutFlavorRoot);

                m_PitcherBlock.Pull("dev");

                // System.Version.Parse throws on a null or malformed version argument, which ends
                // the run before any version file is stamped.
                var originalVersion = System.Version.Parse(m_Args.Version);

                var compareCsResults = m_NeedPatchBlock.Prepare(originalVersion, false, m_Args.SourceSuitePath, m_Args.Brands);

                var versionToBuild = compareCsResults.BuildPatch ? new System.Version(compareCsResults.VersionToPatch) : originalVersion;

                try
                {
                    // Escrow builds neither stamp nor restore version files; this check and the
                    // one in finally mirror each other.
                    if (!m_Args.IsEscrow)
                        m_UpdateVersionInAssemblyFilesBlock.Update(originalVersion, versionToBuild, m_Args.Hotfix, m_Args.Changeset, m_Args.AllVersionFiles);

                    m_Prepare3RdPartyBlock.Prepare();

                    // Each solution is handled with the shared SolutionRoot and only its file
                    // name, e.g. a path ending in Main.sln passes Main.sln.
                    m_Args.SolutionsToBuild.ForEach(sol => m_JsTrashBlock.DeleteUnattachedJsFiles(m_Args.SolutionRoot, Path.GetFileName(sol)));

                    m_VerifyAllCssBlock.Verify(m_Args.SolutionRoot);

                    // Compile follows the JS and CSS steps, and the next two steps read files
                    // under BinariesRoot that this compilation produces.
                    m_CompileBlock.Compile(m_Args.SolutionsToBuild);

                    // Only .js files in the published portal's Scripts\lib folder are minified.
                    m_CompressorBlock.MinifyFiles(Path.Combine(m_Args.BinariesRoot, "_PublishedWebsites", "QS.Portal", "Scripts", "lib"), "*.js");

                    m_TestWithTooLongNameValidator.Validate(Path.Combine(m_Args.BinariesRoot, "QS.Testing.Scenarios.dll"));
                }
                finally
                {
                    // Runs even when a step in the try throws, so AllVersionFiles are put back
                    // before the exception leaves the delegate.
                    if (!m_Args.IsEscrow)
                        m_UpdateVersionInAssemblyFilesBlock.Undo(m_Args.AllVersionFiles);
                }
            });
        }

        /// <summary>
        /// The name is taken from the runtime type rather than a fixed string.
        /// </summary>
        public string Name { get { return GetType().Name; } }
    }
}
