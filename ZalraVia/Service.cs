using System;
using System.Configuration;
using System.ServiceProcess;
using System.Timers;
using JALTELIO.API.WMI;
using ZalraVia.HttpServer;

namespace ZalraVia
{
    public class Service : ServiceBase
    {
        private const double CheckInterval = 1000 * 10;

        private readonly ServerInstance _serverInstance = new ServerInstance();
        private readonly WmiQueryExecuterManager _wmiManager = new WmiQueryExecuterManager();
        private Timer _checkTimer;
        private int _port;

        public Service()
        {
            ServiceName = "ZalraVia";
        }

        /// <summary>
        /// Starts the local web server on the configured host and port, the WMI inventory timers,
        /// and a timer that restarts the web server whenever it stops listening.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            _serverInstance.ip = ConfigurationManager.AppSettings["LocalWebServerHost"];
            _port = int.Parse(ConfigurationManager.AppSettings["LocalWebServerPort"]);
            _serverInstance.server.Start(_serverInstance.ip, _port);

            _wmiManager.Start();

            _checkTimer = new Timer(CheckInterval);
            _checkTimer.Elapsed += CheckServer;
            _checkTimer.Start();
        }

        private void CheckServer(object sender, ElapsedEventArgs e)
        {
            if (!_serverInstance.server.IsListening())
            {
                _serverInstance.failedTimes++;
                _serverInstance.server.Shutdown();
                _serverInstance.server.Start(_serverInstance.ip, _port);
            }
        }

        protected override void OnStop()
        {
            _checkTimer.Stop();
            _wmiManager.Stop();
            _serverInstance.server.Shutdown();
        }
    }
}
