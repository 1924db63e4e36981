/*
 * Parses trx results from a file path or from a stream; the stream form takes an optional path.
 */
using System.Collections.Generic;
using System.IO;
using RaltaZa.Helpers.MsTest.Domain;

namespace RaltaZa.Helpers.MsTest
{
    public interface ITrxFileParser
    {
        IList<ITrxEntity> Parse(string trxFilePath);
        IList<ITrxEntity> Parse(Stream stream, string trxFilePath = null);
    }
}
