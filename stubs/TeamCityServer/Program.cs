// Stand-in for a TeamCity server: listens on 127.0.0.1:<port>, checks Basic authentication against users.json, logs each request to requests.log.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace TeamCityServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: TeamCityServer.exe <port> <state folder>");
                return 2;
            }

            var state = new TeamCityState(Path.GetFullPath(args[1]));
            var handler = new RestHandler(state);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("TeamCity stand-in listening on http://127.0.0.1:{0}/, state in {1}", args[0], state.Folder);
            while (true)
            {
                var context = listener.GetContext();
                var request = context.Request;
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                // Only Basic credentials listed in users.json pass; a request with a bearer access
                // token, which a real TeamCity server accepts, gets 401 here.
                var user = state.Authenticate(request.Headers["Authorization"]);
                Reply reply;
                try
                {
                    reply = user == null ? new Reply(401, "Authentication required") : handler.Handle(request, body);
                }
                catch (Exception ex)
                {
                    reply = new Reply(500, ex.ToString());
                }

                var line = string.Format("{0:o} {1} {2} user={3} -> {4} {5}", DateTime.Now, request.HttpMethod, request.RawUrl,
                    user ?? "-", reply.Status, body.Replace("\r", "").Replace("\n", " "));
                Console.WriteLine(line);
                File.AppendAllText(Path.Combine(state.Folder, "requests.log"), line + Environment.NewLine);
                Send(context.Response, reply);
            }
        }

        private static void Send(HttpListenerResponse response, Reply reply)
        {
            response.StatusCode = reply.Status;
            if (reply.Status == 401)
            {
                response.AddHeader("WWW-Authenticate", "Basic realm=\"TeamCity\"");
            }

            var bytes = reply.Bytes ?? Encoding.UTF8.GetBytes(reply.Body ?? "");
            response.ContentType = reply.ContentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
