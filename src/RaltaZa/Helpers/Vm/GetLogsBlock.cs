/*
 * Reads a whole log file after mapping its path through NetUseBlock.ToLocalPath, and writes its
 * contents to the logger.
 */
using System;
using System.IO;
using Microsoft.TeamFoundation.Build.Client;
using RaltaZa.Blocks.Remote;
using RaltaZa.Logging;

namespace RaltaZa.Helpers.Vm
{
    public class GetLogsBlock : IGetLogsBlock
    {
        private readonly IRaltaZaLogger m_Logger;

        public GetLogsBlock(IRaltaZaLogger logger)
        {
            this.m_Logger = logger;
        }

        public void GetLogs(string PathToReadLogs)
        {
            try
            {
                var contents = File.ReadAllText(NetUseBlock.ToLocalPath(PathToReadLogs));
                m_Logger.Info(contents);
            }
            catch (Exception ex)
            {
                // Any failure, including a missing file, is logged with the original exception. It
                // is then rethrown as a build failure carrying only a generic message.
                m_Logger.Error($"Error opening log file '{PathToReadLogs}'", ex);
                throw new BuildFailedException("Get logs failed");
            }
        }
    }
}
