// Stand-in for a TeamCity server: one HTTP answer (status, body, content type).
namespace TeamCityServer
{
    internal class Reply
    {
        public Reply(int status, string body, string contentType = "text/plain")
        {
            Status = status;
            Body = body;
            ContentType = contentType;
        }

        public int Status { get; private set; }

        public string Body { get; private set; }

        public string ContentType { get; private set; }
    }
}
