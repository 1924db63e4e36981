/*
 * Fetches one fact from a web service and returns it as plain text, or an empty string on any
 * failure. It builds a REST client for the service address, runs a GET through the executor, and
 * reads the JSON body into CatJokeRestResult. It returns the first entry of the facts array with
 * HTML entities decoded. Name returns the class name, which RandomJokeRetrieverSelector matches
 * against the configured retriever name.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using RaltaZa.Helpers.RestApi;
using RestSharp;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public class CatFactRandomRetriever : IRandomJokeRetriever
    {
        private readonly IRestClientExecutor m_RestClientExecutor;
        private readonly IRestClientFactory m_RestClientFactory;

        public CatFactRandomRetriever(IRestClientFactory restClientFactory, IRestClientExecutor restClientExecutor)
        {
            m_RestClientFactory = restClientFactory;
            m_RestClientExecutor = restClientExecutor;
        }

        public string GetRandom()
        {
            try
            {
                var restClient = m_RestClientFactory.CreateRestClient("http://catfacts-api.appspot.com/api/facts");
                var restResult = m_RestClientExecutor.ExecuteGetMethod(restClient);
                string restResultResponse = restResult.ResponseContent;
                if (restResult.IsSuccess)
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(CatJokeRestResult));
                    string textResult;
                    // The JSON text becomes UTF-16 bytes through Encoding.Unicode, an encoding the
                    // JSON reader accepts.
                    using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(restResultResponse)))
                    {
                        var innerResult = (CatJokeRestResult)serializer.ReadObject(ms);
                        textResult = innerResult.Facts[0];
                    }
                    return WebUtility.HtmlDecode(textResult);
                }
            }
            catch
            {
                // ignored
            }
            // Reached after an unsuccessful response or any exception, such as malformed JSON or
            // an empty facts array.
            return string.Empty;
        }

        public string Name
        {
            get
            {
                return GetType().Name;
            }
        }
    }
}
