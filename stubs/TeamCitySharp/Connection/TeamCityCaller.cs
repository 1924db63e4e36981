// Stand-in for TeamCitySharp's TeamCityCaller (FluentTc's stand-in uses it too): sends JSON requests with Basic authentication to a TeamCity server; an error answer is an EasyHttp HttpException, as with the EasyHttp-based originals.
using System;
using System.IO;
using System.Net;
using System.Text;
using EasyHttp.Infrastructure;
using Newtonsoft.Json;

namespace TeamCitySharp.Connection
{
    public class TeamCityCaller
    {
        private const string JsonType = "application/json";
        private const string TextType = "text/plain";

        private static readonly JsonSerializerSettings m_JsonSettings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new TeamCityDateConverter() }
        };

        private readonly string m_BaseUrl;
        private string m_Authorization;

        public TeamCityCaller(string hostName, bool useSsl)
        {
            var host = hostName.Trim().TrimEnd('/');
            if (host.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                host = (useSsl ? "https://" : "http://") + host;
            }

            m_BaseUrl = host;
        }

        public void Connect(string userName, string password)
        {
            var credentials = Encoding.UTF8.GetBytes(userName + ":" + password);
            m_Authorization = "Basic " + Convert.ToBase64String(credentials);
        }

        public T Get<T>(string path)
        {
            return Deserialize<T>(Send("GET", path, null, null));
        }

        public T PostText<T>(string path, string text)
        {
            return Deserialize<T>(Send("POST", path, TextType, text));
        }

        public T PostJson<T>(string path, object body)
        {
            return Deserialize<T>(Send("POST", path, JsonType, JsonConvert.SerializeObject(body, m_JsonSettings)));
        }

        public void PostJson(string path, object body)
        {
            Send("POST", path, JsonType, JsonConvert.SerializeObject(body, m_JsonSettings));
        }

        public void PutText(string path, string text)
        {
            Send("PUT", path, TextType, text);
        }

        public void Delete(string path)
        {
            Send("DELETE", path, null, null);
        }

        public static string Escape(string locator)
        {
            var builder = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(locator))
            {
                var c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-._~:(),!*'$@".IndexOf(c) >= 0)
                {
                    builder.Append(c);
                }
                else
                {
                    builder.AppendFormat("%{0:X2}", b);
                }
            }

            return builder.ToString();
        }

        public static string Dimension(string name, string value)
        {
            if (value.IndexOfAny(new[] { ',', ':', '(', ')' }) >= 0)
            {
                value = "(" + value + ")";
            }

            return name + ":" + value;
        }

        private static T Deserialize<T>(string json)
        {
            return string.IsNullOrWhiteSpace(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, m_JsonSettings);
        }

        private string Send(string method, string path, string contentType, string body)
        {
            // The path goes straight after the host, so requests hit /app/rest without an auth
            // prefix; TeamCitySharp puts /httpAuth (or /guestAuth for a guest) before it.
            var url = m_BaseUrl + path;
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Accept = JsonType;
            // Before Connect this stub sends the request with no Authorization header;
            // TeamCitySharp instead throws an ArgumentException asking for a user name and
            // password, unless it acts as guest.
            if (m_Authorization != null)
            {
                request.Headers[HttpRequestHeader.Authorization] = m_Authorization;
            }

            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = contentType + "; charset=utf-8";
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }

            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return ReadBody(response);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                var response = (HttpWebResponse)ex.Response;
                var message = string.Format("{0} (TeamCity {1} {2}): {3}", response.StatusDescription, method, url, ReadBody(response));
                throw new HttpException(response.StatusCode, message);
            }
        }

        private static string ReadBody(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
