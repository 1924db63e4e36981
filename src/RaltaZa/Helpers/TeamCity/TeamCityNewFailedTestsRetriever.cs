/*
 * Turns the new failures of a TeamCity build into ITrxEntity objects. It fetches the build's test
 * occurrences through a freshly connected client and keeps only those with status "FAILURE" that
 * TeamCity flags as new failures. Each occurrence name is then split into assembly, class and
 * method, and its details are split into a message and a stack trace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RaltaZa.Helpers.MsTest.Domain;
using RaltaZa.Helpers.TeamCity.Domain;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    /// <summary>
    /// The tests that failed for the first time in a build, as TeamCity names MSTest tests ("Assembly.dll: Namespace.Class.Method");
    /// the assembly is looked for in binariesRoot, the failure details are message (first line) and stack trace.
    /// </summary>
    public class TeamCityNewFailedTestsRetriever : ITeamCityNewFailedTestsRetriever
    {
        /// <summary>
        /// Only one page is requested, from offset 0, so occurrences after the first 10000 are
        /// never looked at.
        /// </summary>
        private const int MaxTestOccurrences = 10000;
        private readonly ITeamCityClientFactory m_TeamCityClientFactory;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;

        public TeamCityNewFailedTestsRetriever(ITeamCityClientFactory teamCityClientFactory, ITeamCityConnectionDetails teamCityConnectionDetails)
        {
            m_TeamCityClientFactory = teamCityClientFactory;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
        }

        public IList<ITrxEntity> GetNewFailedTests(string binariesRoot, long failingBuildId)
        {
            return m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails)
                .TestOccurrences.TestOccurrencesByBuildId(failingBuildId, 0, MaxTestOccurrences)
                .Where(t => t.Status == "FAILURE" && t.NewFailure)
                .Select(t => ToTrxEntity(t, binariesRoot))
                .ToList();
        }

        private static ITrxEntity ToTrxEntity(TestOccurrence testOccurrence, string binariesRoot)
        {
            // Splits at the first ": " only, so "A.dll: N.C.M" gives "A.dll" and "N.C.M". A name
            // without ": " becomes the method text as a whole, with an empty assembly name.
            var nameParts = testOccurrence.Name.Split(new[] { ": " }, 2, StringSplitOptions.None);
            var assemblyName = nameParts.Length == 2 ? nameParts[0] : string.Empty;
            var method = nameParts.Last();
            // Keeps the text before the last dot, so "N.C.M" gives "N.C". With no dot, LastIndexOf
            // returns -1, Math.Max raises it to 0, and the class name is empty.
            var fullClassName = method.Substring(0, Math.Max(method.LastIndexOf('.'), 0));
            // The first line becomes the message, with any '\r' from CRLF removed. The rest
            // becomes the stack trace, or null when the details have a single line.
            var details = (testOccurrence.Details ?? string.Empty).Split(new[] { '\n' }, 2);
            // For "A.dll: N.C.M" this yields test name "M", storage binariesRoot\A.dll, class name
            // "N.C, A" and short class "C". Duration is zero and both dates are MinValue.
            return new TrxEntity(testOccurrence.Id, method.Substring(method.LastIndexOf('.') + 1), TimeSpan.Zero,
                DateTime.MinValue, DateTime.MinValue, "Failed", details[0].TrimEnd('\r'), details.Length == 2 ? details[1] : null,
                assemblyName.Length == 0 ? string.Empty : Path.Combine(binariesRoot, assemblyName),
                fullClassName + ", " + Path.GetFileNameWithoutExtension(assemblyName), fullClassName,
                fullClassName.Substring(fullClassName.LastIndexOf('.') + 1), assemblyName, null, null);
        }
    }
}
