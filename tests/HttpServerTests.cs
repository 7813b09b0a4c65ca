using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using JALTELIO.API.Doc.Model.PDFWatermark;
using JALTELIO.API.WMI.WMI;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalraVia.HttpServer;

namespace Security.Tests
{
    public class HttpServerTests : IDisposable
    {
        private readonly string _folder = TestFiles.NewFolder();
        private readonly Instance _instance = new Instance();
        private readonly int _port;

        public HttpServerTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _instance.Start("127.0.0.1", _port);
        }

        public void Dispose()
        {
            _instance.Shutdown();
        }

        private sealed class Answer
        {
            public HttpStatusCode StatusCode;
            public string ContentType;
            public string Body;
        }

        /// <summary>
        /// One request over a plain socket, so the target goes out exactly as written (quotes included).
        /// </summary>
        private Answer Send(string method, string target, string body = null)
        {
            using (var client = new TcpClient("127.0.0.1", _port))
            using (NetworkStream stream = client.GetStream())
            {
                byte[] content = Encoding.UTF8.GetBytes(body ?? string.Empty);
                byte[] head = Encoding.UTF8.GetBytes(method + " " + target + " HTTP/1.1\r\nHost: 127.0.0.1\r\nConnection: close\r\n" +
                    (body == null ? "" : "Content-Type: application/json\r\nContent-Length: " + content.Length + "\r\n") + "\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(content, 0, content.Length);
                var received = new MemoryStream();
                stream.CopyTo(received);
                string text = Encoding.UTF8.GetString(received.ToArray());
                int split = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                string[] headers = text.Substring(0, split).Split(new[] { "\r\n" }, StringSplitOptions.None);
                return new Answer
                {
                    StatusCode = (HttpStatusCode)int.Parse(headers[0].Split(' ')[1]),
                    ContentType = Array.Find(headers, h => h.StartsWith("Content-Type:", StringComparison.OrdinalIgnoreCase))?.Substring(13).Trim(),
                    Body = text.Substring(split + 4)
                };
            }
        }

        private Answer Get(string target)
        {
            return Send("GET", target);
        }

        private Answer Post(string target, string body)
        {
            return Send("POST", target, body);
        }

        /// <summary>
        /// A path as clients send it: in double quotes, URL-encoded.
        /// </summary>
        private static string Quoted(string path)
        {
            return "\"" + WebUtility.UrlEncode(path) + "\"";
        }

        [Fact]
        public void TextExtractionRoutes()
        {
            string docx = DocFiles.Docx(Path.Combine(_folder, "my report.docx"), "Served paragraph");
            Answer pure = Get("/text_extraction/pure/?path=" + Quoted(docx));
            Assert.Equal(HttpStatusCode.OK, pure.StatusCode);
            Assert.Equal("Served paragraph", pure.Body);

            File.Move(docx, Path.Combine(_folder, "renamed.dat"));
            Answer format = Get("/text_extraction/format/?path=" + Quoted(Path.Combine(_folder, "renamed.dat")) + "&extension=docx");
            Assert.Equal("Served paragraph", format.Body);

            Answer missing = Get("/text_extraction/pure/?extension=docx");
            Assert.Equal(HttpStatusCode.InternalServerError, missing.StatusCode);
        }

        [Fact]
        public void DocTraceRoutes()
        {
            TestFiles.SetAgentUid();
            string docx = DocFiles.Docx(Path.Combine(_folder, "traced.docx"), "text");
            Answer set = Get("/doctrace/set/?path=" + Quoted(docx) + "&force=0&trigger=outlook.exe");
            Assert.Equal(HttpStatusCode.OK, set.StatusCode);
            File.WriteAllText(Path.Combine(_folder, "broken.docx"), "not a document");
            Assert.Equal(HttpStatusCode.InternalServerError, Get("/doctrace/set/?path=" + Quoted(Path.Combine(_folder, "broken.docx")) + "&force=0&trigger=outlook.exe").StatusCode);

            string xml = Get("/doctrace/get/?path=" + Quoted(docx)).Body;
            Assert.StartsWith("<nsec_doc_trace ID=", xml);
            Assert.Contains("trigger_process=\"outlook.exe\"", xml);
            Assert.Equal(HttpStatusCode.InternalServerError, Get("/doctrace/get/").StatusCode);
        }

        [Fact]
        public void EmlParserRoute()
        {
            string eml = Path.Combine(_folder, "mail.eml");
            File.WriteAllText(eml,
                "From: a@example.com\r\nTo: b@example.com\r\nSubject: Quarterly numbers\r\nMIME-Version: 1.0\r\n" +
                "Content-Type: multipart/alternative; boundary=\"b1\"\r\n\r\n" +
                "--b1\r\nContent-Type: text/plain; charset=utf-8\r\n\r\nPlain body\r\n" +
                "--b1\r\nContent-Type: text/html; charset=utf-8\r\n\r\n<p>Html body</p>\r\n--b1--\r\n");

            JObject json = JObject.Parse(Get("/mail_eml_parser/?path=" + Quoted(eml)).Body);
            Func<string, string> decode = key => Encoding.UTF8.GetString(Convert.FromBase64String((string)json[key]));
            Assert.Equal("Quarterly numbers", decode("subject"));
            Assert.Contains("Plain body", decode("text"));
            Assert.Contains("<p>Html body</p>", decode("html"));
        }

        [Fact]
        public void WmiQueryRoute()
        {
            new Win32_Processor().Query();
            Answer response = Get("/wmi/query/");
            Assert.Equal("application/json;charset=utf-8", response.ContentType);
            JObject json = JObject.Parse(response.Body);
            Assert.Contains(json["objects"], o => (string)o["type"] == "Win32_Processor");
        }

        [Fact]
        public void WatermarkRoutes()
        {
            string pdf = DocFiles.Pdf(Path.Combine(_folder, "contract.pdf"), "One", "Two");
            string body = JsonConvert.SerializeObject(new { uid = "uid-http", path = pdf, args = WatermarkTests.Job((int)PdfWatermarkFontMode.Tile, 30) });
            Answer conversion = Post("/watermark/file-conversions/", body);
            Assert.Equal(HttpStatusCode.OK, conversion.StatusCode);
            JObject result = JObject.Parse(conversion.Body);
            Assert.Equal(Path.Combine(_folder, "contract_watermarked.pdf"), (string)result["outputPath"]);

            JObject marker = JObject.Parse(Get("/watermark/read_marker/?path=" + Quoted((string)result["outputPath"])).Body);
            Assert.True((bool)marker["Exists"]);
            Assert.Equal("uid-http", (string)marker["Uid"]);
            Assert.Equal((string)result["taskId"], (string)marker["Id"]);
        }

        [Theory]
        [InlineData("", "Request body is required.")]
        [InlineData("{\"path\":\"/tmp/a.pdf\",\"args\":{}}", "UID is required.")]
        [InlineData("{\"uid\":\"u\",\"path\":\"/nonexistent/a.pdf\",\"args\":{}}", "PDF file does not exist.")]
        [InlineData("{\"uid\":\"u\",\"path\":\"EXISTING\"}", "Watermark args are required.")]
        public void WatermarkConversionRefusesBadRequests(string body, string message)
        {
            string pdf = DocFiles.Pdf(Path.Combine(_folder, "bad.pdf"), "x");
            Answer response = Post("/watermark/file-conversions/", body.Replace("EXISTING", pdf));
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            JObject json = JObject.Parse(response.Body);
            Assert.Equal("bad_request", (string)json["error"]);
            Assert.Equal(message, (string)json["message"]);
        }

        [Fact]
        public void DefaultRoutePortAndShutdown()
        {
            Assert.Equal(HttpStatusCode.BadRequest, Get("/no/such/route/").StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, Post("/wmi/query/", "{}").StatusCode);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\EvleBex\\NSecAgent\\LocalWebServer"))
            {
                Assert.Equal(_port, (int)key.GetValue("LocalWebServerPort2"));
            }

            Assert.True(_instance.IsListening());
            _instance.Shutdown();
            Assert.False(_instance.IsListening());
        }
    }
}
