/*
 * Transforms an XML file into HTML with an XSLT and replaces "%VERSION%" in the result with the
 * given version. When CheckIn is set, it fetches the target from TFS before writing it. Afterwards
 * it checks the target out and checks it in with a comment naming the source and target files.
 */
using RaltaZa.Blocks.XmlToHtml;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using System;
using System.IO;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Runners.XmlToHtml
{
	[Intercept(LoggingInterceptor.InterceptorName)]
    public class XmlToHtmlRunner: IRunner
    {
        private readonly IXmlToHtmlArgs m_Args;
        private readonly IXmlToHtmlBlock m_XmlToHtmlBlock;
        private readonly ITeamFoundationWrapper m_TeamFoundationWrapper;
        private readonly IReplaceInFile m_ReplaceInFile;

        public XmlToHtmlRunner(IXmlToHtmlArgs args, IXmlToHtmlBlock xmlToHtmlBlock, ITeamFoundationWrapper teamFoundationWrapper, IReplaceInFile replaceInFile) 
        { 
            m_Args = args; 
            m_XmlToHtmlBlock = xmlToHtmlBlock;
            m_TeamFoundationWrapper = teamFoundationWrapper;
            m_ReplaceInFile = replaceInFile;
        }
        public void Execute()
        {
            // The fetch runs before the conversion, so the file written afterwards is the one that
            // gets checked in.
            if(m_Args.CheckIn)
                m_TeamFoundationWrapper.Get(new [] { m_Args.TargetHtml});
            m_XmlToHtmlBlock.Convert(m_Args.XsltPath, m_Args.SourceXml, m_Args.TargetHtml);
            // The placeholder is replaced after conversion, so it must appear in the XSLT output.
            m_ReplaceInFile.Replace(m_Args.TargetHtml, "%VERSION%", m_Args.Version);
            if (m_Args.CheckIn)
            {
                m_TeamFoundationWrapper.Checkout(new[] { m_Args.TargetHtml });
                // With "C:\in\report.xml" and "C:\out\report.html", the check-in comment is
                // "XmlToHtml: report.xml => report.html".
                m_TeamFoundationWrapper.Checkin(new[] { m_Args.TargetHtml }, $"XmlToHtml: {Path.GetFileName(m_Args.SourceXml)} => {Path.GetFileName(m_Args.TargetHtml)}");
            }
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
