/*
 * Runs GET and PUT on a RestSharp client; the PUT body is optional.
 */
using RestSharp;

namespace RaltaZa.Helpers.RestApi
{
    public interface IRestClientExecutor
    {
        IRestClientResult ExecuteGetMethod(IRestClient restClient);
        IRestClientResult ExecutePutMethod(IRestClient restClient, string requestBody = null);
    }
}
