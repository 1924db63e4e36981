// Stand-in for IIS Express: "iisexpress /systray:false /config:<applicationhost.config>" serves the static files of the first
// site's root virtual directory (physicalPath) on the port of its http binding, on the loopback address only (127.0.0.1 and
// localhost), with index.html as the default document, until it is stopped or the process IISEXPRESS_PARENT names has ended.
// Each request is printed.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace IisExpress
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var configArgument = args.FirstOrDefault(a => a.StartsWith("/config:", StringComparison.OrdinalIgnoreCase));
            if (configArgument == null || !File.Exists(configArgument.Substring(8).Trim('"')))
            {
                Console.Error.WriteLine("Usage: iisexpress /config:<applicationhost.config> (the file must exist)");
                return 1;
            }

            var site = XDocument.Load(configArgument.Substring(8).Trim('"')).Descendants("site").First();
            var root = site.Descendants("virtualDirectory").First(v => (string)v.Attribute("path") == "/").Attribute("physicalPath").Value;
            var port = ((string)site.Descendants("binding").First(b => (string)b.Attribute("protocol") == "http").Attribute("bindingInformation")).Split(':')[1];

            int parent;
            if (int.TryParse(Environment.GetEnvironmentVariable("IISEXPRESS_PARENT"), out parent))
            {
                new Thread(() => { while (Directory.Exists("/proc/" + parent)) Thread.Sleep(500); Environment.Exit(0); }) { IsBackground = true }.Start();
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Successfully registered URL \"http://localhost:{0}/\" for site \"{1}\", serving {2}", port, site.Attribute("name").Value, root);
            while (true)
            {
                var context = listener.GetContext();
                var relativePath = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                // Only index.html serves as the default document here; IIS Express uses the
                // defaultDocument list from its configuration.
                var path = Path.Combine(root, relativePath.Length == 0 ? "index.html" : relativePath);
                var found = File.Exists(path) && Path.GetFullPath(path).StartsWith(Path.GetFullPath(root));
                context.Response.StatusCode = found ? 200 : 404;
                // Every extension is served, with unknown ones as application/octet-stream. IIS
                // Express's static file handler answers 404.3 for extensions that have no MIME
                // map.
                context.Response.ContentType = ContentType(Path.GetExtension(path));
                var body = found ? File.ReadAllBytes(path) : new byte[0];
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                Console.WriteLine("Request ended: {0} with HTTP status {1}", context.Request.Url, context.Response.StatusCode);
            }
        }

        private static string ContentType(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".html": case ".htm": return "text/html";
                case ".js": return "application/javascript";
                case ".css": return "text/css";
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                case ".gif": return "image/gif";
                default: return "application/octet-stream";
            }
        }
    }
}
