/*
 * Sends one HTTP request through a RestSharp client that the caller has already configured, and
 * turns the response into an IRestClientResult. GET and PUT both go through the same private
 * Execute path. That path builds an XML request, runs it, and throws on any status other than OK
 * or NoContent. Only a response that passes the status check and carries no ErrorException comes
 * back as a result.
 */
using System;
using System.Net;
using ValraLor.Infrastructure.Common.Helpers;
using RestSharp;

namespace RaltaZa.Helpers.RestApi
{
    public class RestClientExecutor : IRestClientExecutor
    {
        public IRestClientResult ExecuteGetMethod(IRestClient restClient)
        {
            return Execute(restClient, Method.GET);
        }

        public IRestClientResult ExecutePutMethod(IRestClient restClient, string requestBody = null)
        {
            return Execute(restClient, Method.PUT, requestBody);
        }

        /// <summary>
        /// The status check runs first. A response whose status is neither OK nor NoContent
        /// therefore raises the formatted exception even if ErrorException is also set.
        /// </summary>
        private static IRestClientResult Execute(IRestClient client, Method method, string requestBody = null)
        {
            var request = CreateRestRequest(method, requestBody);

            var response = client.Execute(request);

            if (!IsGoodStatus(response.StatusCode))
                throw new Exception(string.Format("Response: StatusCode={0} StatusDescription={1} Content={2}",
                    response.StatusCode, response.StatusDescription, response.Content));
            if (response.ErrorException != null)
                throw response.ErrorException;

            // Only OK or NoContent reach this line, because every other status threw above.
            var isSuccess = IsGoodStatus(response.StatusCode);

            return new RestClientResult(isSuccess, response.Content);
        }

        /// <summary>
        /// The body is attached only when CollectionHelper.IsNullOrEmpty reports it as present, so
        /// a GET with no body sends headers only.
        /// </summary>
        private static RestRequest CreateRestRequest(Method method, string requestBody)
        {
            var request = new RestRequest(method);

            if (!CollectionHelper.IsNullOrEmpty(requestBody))
            {
                // For a RequestBody parameter RestSharp treats the name as the content type, so
                // the XML string goes out as the raw body.
                request.AddParameter("application/xml", requestBody, ParameterType.RequestBody);
                request.AddHeader("Content-Type", "application/xml");
            }

            // Every request asks for XML back, with or without a body.
            request.AddHeader("Accept", "application/xml");
            return request;
        }

        /// <summary>
        /// Only 200 and 204 count as good. For example, a 201 Created or 202 Accepted still makes
        /// Execute throw.
        /// </summary>
        private static bool IsGoodStatus(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.NoContent;
        }
    }
}
