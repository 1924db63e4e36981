/*
 * Builds a RestSharp client for a base URL, with HTTP basic authentication, so every request run
 * through it carries the given username and password.
 */
using RestSharp;
using RestSharp.Authenticators;

namespace RaltaZa.Helpers.RestApi
{
    public class RestClientFactory : IRestClientFactory
    {
        public IRestClient CreateRestClient(string url, string username, string password)
        {
            return new RestClient(url)
            {
                Authenticator = new HttpBasicAuthenticator(username, password)
            };
        }
    }
}
