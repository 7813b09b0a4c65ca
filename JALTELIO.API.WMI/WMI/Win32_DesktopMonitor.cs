/*
 * Queries Win32_DesktopMonitor and builds one Win32_DesktopMonitor2 per returned instance, so the
 * JSON stored under "Win32_DesktopMonitor" in WmiClass.htSets is an array. Each element carries up
 * to eleven string properties; any that WMI returns as null or fails to return is omitted from
 * that element. A machine with two monitor instances gives a two-element array, and one with none
 * gives "[]".
 */
using System.Collections.Generic;
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;


namespace JALTELIO.API.WMI.WMI {
    /// <summary>
    /// ErrorDescription is the one field Query does not read, so it is always null and never
    /// appears in the JSON.
    /// </summary>
    public class Win32_DesktopMonitor2

            {
            public string Caption;
            public string CreationClassName;
            public string Description;
            public string DeviceID;
            public string ErrorDescription;
            public string MonitorManufacturer;
            public string MonitorType;
            public string Name;
            public string PNPDeviceID;
            public string Status;
            public string SystemCreationClassName;
            public string SystemName;
            }

    public class Win32_DesktopMonitor : WmiClass {

        override public void Query() {

            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_DesktopMonitor");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            // A fresh list per run means monitors that have disappeared since the last run drop
            // out of the stored array.
            List<Win32_DesktopMonitor2> _Win32_DesktopMonitor = new List<Win32_DesktopMonitor2>();
            foreach (ManagementObject managementObject in searcher.Get()) {
                // A new object per instance keeps one monitor's values from carrying into the next
                // element.
                Win32_DesktopMonitor2 w = new Win32_DesktopMonitor2();
                w.Caption = GetPropertyString(managementObject, "Caption");
                w.CreationClassName = GetPropertyString(managementObject, "CreationClassName");
                w.Description = GetPropertyString(managementObject, "Description");
                w.DeviceID = GetPropertyString(managementObject, "DeviceID");
                w.MonitorManufacturer = GetPropertyString(managementObject, "MonitorManufacturer");
                w.MonitorType = GetPropertyString(managementObject, "MonitorType");
                w.Name = GetPropertyString(managementObject, "Name");
                w.PNPDeviceID = GetPropertyString(managementObject, "PNPDeviceID");
                w.Status = GetPropertyString(managementObject, "Status");
                w.SystemCreationClassName = GetPropertyString(managementObject, "SystemCreationClassName");
                w.SystemName = GetPropertyString(managementObject, "SystemName");
                _Win32_DesktopMonitor.Add(w);
            }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            string json = JsonConvert.SerializeObject(_Win32_DesktopMonitor, settings);
            // The lock serializes this write with the other timer callbacks and with readers that
            // enumerate htSets.
            lock (htSets.SyncRoot) {
                htSets["Win32_DesktopMonitor"] = json;
            }
        }
    }
}
