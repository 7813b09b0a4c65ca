// Stand-in for the AxWebServer HTTP server library: the request and response a route handler gets,
// over System.Net.HttpListener.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace AxWebServer
{
    public enum HttpMethod
    {
        GET,
        POST
    }

    public class QueryString
    {
        /// <summary>
        /// The query's values as sent, not URL-decoded.
        /// </summary>
        public Dictionary<string, string> Elements { get; } = new Dictionary<string, string>();
    }

    public class HttpRequest
    {
        private readonly HttpListenerRequest _request;
        private string _data;

        internal HttpRequest(HttpListenerRequest request)
        {
            _request = request;
            int start = request.RawUrl.IndexOf('?');
            if (start < 0)
            {
                return;
            }
            foreach (string pair in request.RawUrl.Substring(start + 1).Split('&'))
            {
                if (pair.Length > 0)
                {
                    int equals = pair.IndexOf('=');
                    Query.Elements[equals < 0 ? pair : pair.Substring(0, equals)] = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                }
            }
        }

        public QueryString Query { get; } = new QueryString();

        /// <summary>
        /// The body as UTF-8 text.
        /// </summary>
        public string DataAsString
        {
            get
            {
                if (_data == null)
                {
                    using (var reader = new StreamReader(_request.InputStream, Encoding.UTF8))
                    {
                        _data = reader.ReadToEnd();
                    }
                }
                return _data;
            }
        }
    }

    public class HttpResponse
    {
        private readonly HttpListenerResponse _response;

        internal HttpResponse(HttpListenerResponse response)
        {
            _response = response;
        }

        public int StatusCode { get; set; } = 200;

        public string ContentType { get; set; }

        internal bool Sent { get; private set; }

        public Task<bool> Send()
        {
            return Send(new byte[0]);
        }

        public Task<bool> Send(string data)
        {
            return Send(Encoding.UTF8.GetBytes(data ?? string.Empty));
        }

        /// <summary>
        /// Writes the status, the content type and the body, and ends the response.
        /// </summary>
        public async Task<bool> Send(byte[] data)
        {
            Sent = true;
            _response.StatusCode = StatusCode;
            _response.ContentType = ContentType;
            _response.ContentLength64 = data.Length;
            await _response.OutputStream.WriteAsync(data, 0, data.Length);
            _response.Close();
            return true;
        }
    }

    public class HttpContext
    {
        internal HttpContext(HttpListenerContext context)
        {
            Request = new HttpRequest(context.Request);
            Response = new HttpResponse(context.Response);
        }

        public HttpRequest Request { get; private set; }

        public HttpResponse Response { get; private set; }
    }
}
