using ZalraVia.HttpServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ZalraVia
{
    class ServiceManager
    {
        internal static bool IsServiceExisted(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (var s in services)
            {
                if (s.ServiceName.ToLower() == serviceName.ToLower())
                    return true;
            }
            return false;
        }

        internal static bool IsServiceRunning(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (var s in services)
            {
                if (s.ServiceName.ToLower() == serviceName.ToLower())
                    return s.Status == ServiceControllerStatus.Running;
            }
            return false;
        }

        internal static void InstallService(string serviceFilePath)
        {
            using (AssemblyInstaller inst = new AssemblyInstaller())
            {
                inst.UseNewContext = true;
                inst.Path = serviceFilePath;
                IDictionary savedState = new Hashtable();
                inst.Install(savedState);
                inst.Commit(savedState);
            }
        }

        internal static void UninstallService(string serviceFilePath)
        {
            using (AssemblyInstaller inst = new AssemblyInstaller())
            {
                inst.UseNewContext = true;
                inst.Path = serviceFilePath;
                inst.Uninstall(null);
            }
        }

        internal static void ServiceStart(string serviceName)
        {
            using (ServiceController control = new ServiceController(serviceName))
            {
                if (control.Status == ServiceControllerStatus.Stopped)
                    control.Start();
                return;
            }
        }

        internal static void ServiceStop(string serviceName)
        {
            using (ServiceController control = new ServiceController(serviceName))
            {
                if (control.Status == ServiceControllerStatus.Running)
                    control.Stop();
                return;
            }
        }
    }
}
