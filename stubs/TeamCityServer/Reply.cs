// Stand-in for a TeamCity server: one HTTP answer (status, text or file body, content type).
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

        public Reply(int status, byte[] bytes) : this(status, "", "application/octet-stream")
        {
            Bytes = bytes;
        }

        public int Status { get; private set; }

        public string Body { get; private set; }

        public string ContentType { get; private set; }

        public byte[] Bytes { get; private set; }
    }
}
