/*
 * Writes a time stamp file into a folder, recording the version, patch version, source control
 * root and changeset, and reads it back as TimeStampInfo.
 */
using System;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Versions
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ITimeStampFileBlock
    {
        void CreateTimeStampFile(string timeStampFolder, Version version, Version patchVersion, string sourceControlRoot, int changeset);
        TimeStampInfo ReadTimeStampFile(string timeStampFolder);
    }
}
