using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using RaltaZa.Helpers.RestApi;
using RestSharp;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.JokesAndTips
{
    public class ResharperTipsAndTricksRandomRetriever : IRandomJokeRetriever
    {
        private readonly IRestClientExecutor m_RestClientExecutor;
        private readonly IRestClientFactory m_RestClientFactory;

        public ResharperTipsAndTricksRandomRetriever(IRestClientExecutor restClientExecutor, IRestClientFactory restClientFactory)
        {
            m_RestClientExecutor = restClientExecutor;
            m_RestClientFactory = restClientFactory;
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
                var restClient = m_RestClientFactory.CreateRestClient("http://resharpertnt.apphb.com/api/tipsandtricks/");
                var restResult = m_RestClientExecutor.ExecuteGetMethod(restClient);
                string restResultResponse = restResult.ResponseContent;
                if (restResult.IsSuccess)
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResharperTip));
                    string textResult;
                    // Encoding.Unicode yields UTF-16 bytes, an encoding the JSON reader accepts.
                    using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(restResultResponse)))
                    {
                        var innerResult = (ResharperTip)serializer.ReadObject(ms);
                        textResult = innerResult.Tip;
                    }
                    return WebUtility.HtmlDecode(textResult);
                }
            }
            catch
            {
                // ignored
            }
            // Reached after an unsuccessful response or any exception, such as malformed JSON.
            return string.Empty;
        }
    }
}
