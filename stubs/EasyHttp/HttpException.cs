// Stand-in for EasyHttp.Infrastructure.HttpException: an HTTP answer whose status code is not a success.
using System;
using System.Net;

namespace EasyHttp.Infrastructure
{
    [Serializable]
    public class HttpException : Exception
    {
        public HttpException(HttpStatusCode statusCode, string statusDescription)
            : base(string.Format("{0} {1}", (int)statusCode, statusDescription))
        {
            StatusCode = statusCode;
            StatusDescription = statusDescription;
        }

        public HttpStatusCode StatusCode { get; private set; }

        public string StatusDescription { get; private set; }
    }
}
