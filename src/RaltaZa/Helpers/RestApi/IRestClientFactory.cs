/*
 * Creates a RestSharp client for a URL, with optional credentials.
 */
using RestSharp;

namespace RaltaZa.Helpers.RestApi
{
    public interface IRestClientFactory
    {
        IRestClient CreateRestClient(string url, string username = null, string password = null);
    }
}
