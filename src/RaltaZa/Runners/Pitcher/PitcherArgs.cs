/*
 * Arguments for the pull runner, with a fixed solution root and a Debug flavor. Both setters throw
 * InvalidOperationException, so any assignment to them fails.
 */
using System;
using BizArk.Core.CmdLine;
using ValraLor.Infrastructure.Common.CopyFiles;

namespace RaltaZa.Runners.Pitcher
{
    [CmdLineOptions(AssignmentDelimiter = '=')]
    public class PitcherArgs : BuildArgsAndInfo, IPitcherArgs
    {
        #region Properties

        public override string SolutionRoot
        {
            get { return "PitcherSolutionRoot"; }
            set { throw new InvalidOperationException(); }
        }

        public override BuildFlavor BuildFlavor
        {
            get { return BuildFlavor.Debug; }
            set { throw new InvalidOperationException(); }
        }

        #endregion
    }
}
