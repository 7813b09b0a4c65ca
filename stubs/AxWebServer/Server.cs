// Stand-in for the AxWebServer HTTP server library: the server and its static routes, on
// System.Net.HttpListener. Each request is served on its own task.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace AxWebServer
{
    public class StaticRoutes
    {
        private readonly Dictionary<string, Func<HttpContext, Task>> _routes = new Dictionary<string, Func<HttpContext, Task>>();

        public void Add(HttpMethod method, string path, Func<HttpContext, Task> handler)
        {
            _routes[method + " " + path] = handler;
        }

        internal Func<HttpContext, Task> Match(string method, string path)
        {
            Func<HttpContext, Task> handler;
            return _routes.TryGetValue(method + " " + path, out handler) ? handler : null;
        }
    }

    public class Routes
    {
        public StaticRoutes Static { get; } = new StaticRoutes();
    }

    public class Server : IDisposable
    {
        private readonly string _prefix;
        private readonly Func<HttpContext, Task> _defaultRoute;
        private HttpListener _listener;

        public Server(string hostname, int port, bool ssl, Func<HttpContext, Task> defaultRoute)
        {
            _prefix = (ssl ? "https://" : "http://") + hostname + ":" + port + "/";
            _defaultRoute = defaultRoute;
        }

        public Routes Routes { get; } = new Routes();

        public bool IsListening
        {
            get { return _listener != null && _listener.IsListening; }
        }

        /// <summary>
        /// Listens on http://hostname:port/ and serves requests until stopped.
        /// </summary>
        public void Start()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(_prefix);
            listener.Start();
            _listener = listener;
            Task.Run(() => AcceptRequests(listener));
        }

        private async Task AcceptRequests(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var serving = Task.Run(() => Serve(context));
            }
        }

        /// <summary>
        /// A request whose method and path (without the query) match a static route goes to its
        /// handler, any other to the default route.
        /// </summary>
        private async Task Serve(HttpListenerContext listenerContext)
        {
            var context = new HttpContext(listenerContext);
            Func<HttpContext, Task> handler = Routes.Static.Match(listenerContext.Request.HttpMethod, listenerContext.Request.Url.AbsolutePath) ?? _defaultRoute;
            try
            {
                await handler(context);
            }
            finally
            {
                if (!context.Response.Sent)
                {
                    listenerContext.Response.Abort();
                }
            }
        }

        public void Stop()
        {
            if (_listener != null && _listener.IsListening)
            {
                _listener.Stop();
            }
        }

        public void Dispose()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }
    }
}
