/*
 * Stores trx data per TFS root and build configuration, and lists, counts and deletes stored
 * records, including old and empty ones.
 */
using System;
using System.Collections.Generic;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests.Mtm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IMtmResultsStorage
    {
        /// <summary>
        /// Takes the raw trx bytes plus agent and user names, tagged with a version.
        /// </summary>
        void InsertTrx(Version version, string tfsRoot, string buildConfigurationId, byte[] trxData, string agentName, string userName);
        string[] GetAllTfsRoots();
        IEnumerable<MtmTrxData> GetAllTrx(string tfsRoot);
        int CountTrx(string tfsRoot);
        void DeleteTrx(MtmTrxData trxData);
        int DeleteOldResults(string tfsRoot);
        void DeleteEmptyTrxRecords();
    }
}
