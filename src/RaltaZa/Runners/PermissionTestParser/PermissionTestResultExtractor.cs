/*
 * Flattens the parsed results JSON into an array of result objects, one per entry in each
 * category's UserTestResults list.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RaltaZa.Runners.PermissionTestParser
{
    public class PermissionTestResultExtractor:IPermissionTestResultExtractor
    {
        public IPermissionTestResult[] Extract(JObject retrieveTestCategories)
        {
            var results = new List<IPermissionTestResult>();
            // Each top-level property is a category; {"Login":{"UserTestResults":[a,b]}} adds two
            // results named Login.
            foreach (var testCatgory in retrieveTestCategories)
            {
                JToken userTestResults = retrieveTestCategories[testCatgory.Key]["UserTestResults"];
                results.AddRange(userTestResults.Select(testResult => CreatePermissionTestResult(testCatgory, testResult)));
            }
            return results.ToArray();
        }

        private static PermissionTestResult CreatePermissionTestResult(KeyValuePair<string, JToken> testCatgory, JToken testResult)
        {
            // Single quotes are stripped from the name, user type, pass flag and error, but not
            // from the change set or the duration.
            string categoryName = testCatgory.Key.Replace("'", "");
            string userType = testResult["UserType"].ToString().Replace("'", "");
            string testPassed = testResult["TestPassed"].ToString().Replace("'", "");
            string error = testResult["Error"].ToString().Replace("'", "");
            var changeSetNumber = testResult["ChangeSetNumber"];
            // ChangeSetNumber is optional and becomes an empty string. The other fields must be
            // present, because a missing one yields null and ToString throws.
            string changeSet = changeSetNumber == null ? "" : changeSetNumber.ToString();
            string duration = testResult["Duration_ms"].ToString();
            return new PermissionTestResult(categoryName, userType, testPassed, error, changeSet, duration);
        }
   }
}
