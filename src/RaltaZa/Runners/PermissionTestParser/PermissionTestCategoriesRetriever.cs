/*
 * Downloads the text at the given address with WebClient and parses it as one JSON object; text
 * that is not a JSON object makes JObject.Parse throw, and the client is disposed either way.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace RaltaZa.Runners.PermissionTestParser
{
    public class PermissionTestCategoriesRetriever:IPermissionTestCategoriesRetriever
    {
        public JObject RetrieveTestCategories(string artifactPermissionPath)
        {
            using (var webClient = new WebClient())
            {
                string jsonContent = webClient.DownloadString(artifactPermissionPath);
                return JObject.Parse(jsonContent);
            }
        }
    }
}
