/*
 * Inserts results from a test results path into the Mtm database for a version and TFS root, with
 * a failOnError switch.
 */
using System;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests.Mtm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IInsertTestResultsToMtmDbBlock
    {
        void InsertResults(Version version, string testsResultsPath, string tfsRoot, bool failOnError);
    }
}
