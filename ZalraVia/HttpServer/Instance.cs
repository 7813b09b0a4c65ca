using System;
using System.Threading.Tasks;
using ZalraVia.HttpServer.Controller;
using AxWebServer;
using Microsoft.Win32;


namespace ZalraVia.HttpServer
{
    public class Instance
    {
        private const string RegistryPathLocalWebServer = "SOFTWARE\\EvleBex\\NSecAgent\\LocalWebServer";
        private const string RegistryValueLocalWebServerPort2 = "LocalWebServerPort2";

        private Server _server;
        private bool IsStarted;

        public void Start(string hostname, int port)
        {
            if (IsStarted == true)
                return;

            if (_server == null)
            {
                _server = new Server(hostname, port, false, DefaultRoute);
            }


            Initialize();
            _server.Start();
            IsStarted = true;

            var registryNsecAgent = Registry.LocalMachine.CreateSubKey(RegistryPathLocalWebServer);
            registryNsecAgent.SetValue(RegistryValueLocalWebServerPort2, port, RegistryValueKind.DWord);
            registryNsecAgent.Close();
        }

        public void Shutdown()
        {
            if (IsStarted == true)
            {
                _server.Stop();
                _server.Dispose();
                _server = null;

                IsStarted = false;
            }
        }

        /// <summary>
        /// Check whether the web server is listening
        /// </summary>
        /// <returns></returns>
        public bool IsListening()
        {
            bool listening = false;

            try
            {
                listening = _server.IsListening;
            }
            catch (Exception)
            {

            }

            return listening;
        }

        #region Private Methods

        private void Initialize()
        {
            AddRoutes();
        }

        private void AddRoutes()
        {
            _server.Routes.Static.Add(HttpMethod.GET, "/text_extraction/pure/", TextExtraction.Handler);
            _server.Routes.Static.Add(HttpMethod.GET, "/text_extraction/format/", TextExtraction.Handler);
            _server.Routes.Static.Add(HttpMethod.GET, "/doctrace/set/", DocTraceHandler.SetHandler);
            _server.Routes.Static.Add(HttpMethod.GET, "/doctrace/get/", DocTraceHandler.GetHandler);
            _server.Routes.Static.Add(HttpMethod.GET, "/mail_eml_parser/", EmlParser.Handler);
            _server.Routes.Static.Add(HttpMethod.GET, "/wmi/query/", WMIHandler.Query);
            _server.Routes.Static.Add(HttpMethod.POST, "/watermark/file-conversions/", WatermarkHandler.FileConversion);
            _server.Routes.Static.Add(HttpMethod.GET, "/watermark/read_marker/", WatermarkHandler.ReadWatermarkMarker);
        }

        static async Task DefaultRoute(HttpContext ctx)
        {
            ctx.Response.StatusCode = 400;
            ctx.Response.ContentType = "text/plain";
            await ctx.Response.Send(System.Text.Encoding.UTF8.GetBytes("Hello from the default route!"));
        }

        #endregion

    }
}
