/*
 * Imports a set of trx files into Mtm for a version and TFS root, with a failOnError switch.
 */
using Autofac.Extras.DynamicProxy2;
using System;

namespace RaltaZa.Blocks.Tests.Mtm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITestResultFilesImporterToMtm
    {
        void ImportTestResultsFilesToMtm(Version version, string tfsRoot, bool failOnError, string[] trxFiles);
    }
}
