/*
 * Outcome of a REST call: a success flag and the response content text.
 */
namespace RaltaZa.Helpers.RestApi
{
    public interface IRestClientResult
    {
        bool IsSuccess { get; }
        string ResponseContent { get; }
    }
}
