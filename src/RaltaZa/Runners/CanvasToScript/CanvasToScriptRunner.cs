/*
 * Runner that finds the .canvas files added or changed in a TeamCity changed files list and runs
 * the canvas converter on each. The parser turns the list into records. This class filters them,
 * makes each path absolute under the solution root and passes them one at a time to the converter
 * wrapper.
 */
using System;
using System.IO;
using System.Linq;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Runners.CanvasToScript.Domain;

namespace RaltaZa.Runners.CanvasToScript
{
    [Intercept("LoggingInterceptor")]
    public class CanvasToScriptRunner : IRunner
    {
        /// <summary>
        /// Compared ignoring case, so ".Canvas" and ".CANVAS" match too.
        /// </summary>
        private const string CanvasExtension = ".canvas";

        private readonly ICanvasToScriptArgs m_Args;
        private readonly IChangedFilesParser m_ChangedFilesParser;
        private readonly IMainCanvasToTxtWrapper m_MainCanvasToTxtWrapper;

        public CanvasToScriptRunner(ICanvasToScriptArgs args, IChangedFilesParser changedFilesParser, IMainCanvasToTxtWrapper mainCanvasToTxtWrapper)
        {
            m_Args = args;
            m_ChangedFilesParser = changedFilesParser;
            m_MainCanvasToTxtWrapper = mainCanvasToTxtWrapper;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            var changedFilesPath = Path.Combine(m_Args.SolutionRoot, m_Args.ChangedFilesFilePath);

            // Only Changed and Added records pass; any other status is dropped. For example,
            // "Flows/Main.Canvas:CHANGED:1234" becomes SolutionRoot\Flows\Main.Canvas. ToList
            // builds the whole list first, so a bad line throws before any file is converted.
            var canvasFiles = m_ChangedFilesParser.ParseChangedFiles(changedFilesPath)
                .Where(f => f.ChangeStatus == FileChangeStatus.Changed || f.ChangeStatus == FileChangeStatus.Added)
                .Where(f => string.Equals(Path.GetExtension(f.RelativeFilePath), CanvasExtension, StringComparison.OrdinalIgnoreCase))
                .Select(f => Path.Combine(m_Args.SolutionRoot, f.RelativeFilePath))
                .ToList();

            // Files are converted in list order. An exception from one file stops the rest, since
            // nothing catches it.
            foreach (var canvasFile in canvasFiles)
                m_MainCanvasToTxtWrapper.AnalyzeMainCanvas(canvasFile);
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
