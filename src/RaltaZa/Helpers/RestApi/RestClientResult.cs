/*
 * The outcome of a REST call: whether it succeeded and the response body, both set once in the
 * constructor.
 */
namespace RaltaZa.Helpers.RestApi
{
    public class RestClientResult : IRestClientResult
    {
        public RestClientResult(bool isSuccess, string responseContent)
        {
            IsSuccess = isSuccess;
            ResponseContent = responseContent;
        }

        public bool IsSuccess { get; private set; }
        public string ResponseContent { get; private set; }
    }
}
