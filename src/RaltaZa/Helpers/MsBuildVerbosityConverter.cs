/*
 * Maps the three BuildVerbosity levels to MSBuild verbosity names: Min to Minimal, Normal to
 * Normal, Max to Diagnostic.
 */
using System;
using RaltaZa.Runners;

namespace RaltaZa.Helpers
{
    public class MsBuildVerbosityConverter : IMsBuildVerbosityConverter
    {
        public string GetMsBuildVerbosity(BuildVerbosity verbosity)
        {
            switch (verbosity)
            {
                case BuildVerbosity.Min: return "Minimal";
                case BuildVerbosity.Normal: return "Normal";
                case BuildVerbosity.Max: return "Diagnostic";
                // Any other value, such as an undefined cast integer, throws
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException("verbosity");
            }
        }
    }
}
