/*
 * Arguments for the XML-to-HTML runner. It takes XSLT, source XML, target HTML and version as
 * required options, plus an optional CheckIn flag. SolutionRoot and BuildFlavor are fixed.
 */
using BizArk.Core;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.XmlToHtml
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class XmlToHtmlArgs : BuildArgsAndInfo, IXmlToHtmlArgs
    {
        /// <summary>
        /// The setters discard any value, so SolutionRoot is always "" and BuildFlavor is always
        /// Debug.
        /// </summary>
        public override string SolutionRoot { get {return "";} set { } }

        public override BuildFlavor BuildFlavor { get { return BuildFlavor.Debug; } set { } }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string XsltPath { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string SourceXml { get; set; }

        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string TargetHtml { get; set; }

        /// <summary>
        /// Replaces the "%VERSION%" placeholder in the generated HTML.
        /// </summary>
        [CmdLineArg(Required = true, ShowInUsage = DefaultBoolean.True)]
        public string Version { get; set; }

        [CmdLineArg(Required = false, ShowInUsage = DefaultBoolean.True)]
        public bool CheckIn { get; set; }

    }
}
