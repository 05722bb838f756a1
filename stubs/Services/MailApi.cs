// Stand-in for SendGrid's mail API (POST /v3/mail/send): each mail it accepts is kept as a text file (sender,
// recipients, subject, then the text) in its folder, and answered 202 Accepted as SendGrid does.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Services
{
    internal sealed class MailApi
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private int _count;

        public MailApi(int port, string folder)
        {
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _folder = folder;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context = _listener.GetContext();
                try
                {
                    context.Response.StatusCode = Answer(context.Request);
                }
                catch (Exception e) when (e is System.Text.Json.JsonException || e is InvalidOperationException)
                {
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }

        private int Answer(HttpListenerRequest request)
        {
            if (request.HttpMethod != "POST" || request.Url.AbsolutePath.TrimEnd('/') != "/v3/mail/send")
            {
                return 404;
            }
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            JsonObject mail = JsonNode.Parse(body).AsObject();
            JsonObject personalization = mail["personalizations"]?.AsArray().FirstOrDefault()?.AsObject();
            string to = string.Join(", ", personalization?["to"]?.AsArray().Select(Address) ?? Enumerable.Empty<string>());
            string subject = (string)mail["subject"] ?? (string)personalization?["subject"];
            string text = (string)mail["content"]?.AsArray().FirstOrDefault(c => (string)c["type"] == "text/plain")?["value"];

            Directory.CreateDirectory(_folder);
            string name = $"{DateTime.Now:yyyyMMdd-HHmmss}-{Interlocked.Increment(ref _count):D3}.txt";
            File.WriteAllText(Path.Combine(_folder, name),
                $"From: {Address(mail["from"])}\nTo: {to}\nSubject: {subject}\n\n{text}\n");
            Console.WriteLine($"mail: kept {name} from {Address(mail["from"])} to {to}");
            return 202;
        }

        private static string Address(JsonNode address) =>
            address?["name"] is JsonNode name ? $"{(string)name} <{(string)address["email"]}>" : (string)address?["email"];
    }
}
