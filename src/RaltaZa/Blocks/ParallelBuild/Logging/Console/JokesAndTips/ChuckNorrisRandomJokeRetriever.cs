/*
 * Fetches one random joke from a web service and returns it as plain text, or an empty string on
 * any failure. It builds a REST client for the service address, runs a GET through the executor,
 * and reads the JSON body into JokeRestResult. It returns the joke from the nested value object
 * with HTML entities such as &quot; decoded. Name returns the class name, which
 * RandomJokeRetrieverSelector matches against settings.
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
    public class ChuckNorrisRandomJokeRetriever : IRandomJokeRetriever
    {
        private readonly IRestClientExecutor m_RestClientExecutor;
        private readonly IRestClientFactory m_RestClientFactory;

        public ChuckNorrisRandomJokeRetriever(IRestClientFactory restClientFactory, IRestClientExecutor restClientExecutor)
        {
            m_RestClientFactory = restClientFactory;
            m_RestClientExecutor = restClientExecutor;
        }

        public string Name
        {
            get
            {
                return GetType().Name;
            }
        }

        public string GetRandom()
        {
            try
            {
                var restClient = m_RestClientFactory.CreateRestClient("http://api.icndb.com/jokes/random");
                var restResult = m_RestClientExecutor.ExecuteGetMethod(restClient);
                string restResultResponse = restResult.ResponseContent;
                if (restResult.IsSuccess)
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(JokeRestResult));
                    string textResult;
                    // Encoding.Unicode yields UTF-16 bytes, an encoding the JSON reader accepts.
                    using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(restResultResponse)))
                    {
                        var innerResult = (JokeRestResult)serializer.ReadObject(ms);
                        textResult = innerResult.Value.Joke;
                    }
                    return WebUtility.HtmlDecode(textResult);
                }
            }
            catch
            {
                // ignored
            }
            // Reached after an unsuccessful response or any exception, for example malformed JSON
            // or a missing value object.
            return string.Empty;
        }
    }
}
