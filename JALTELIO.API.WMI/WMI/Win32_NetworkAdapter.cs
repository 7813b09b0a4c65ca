/*
 * Queries every Win32_NetworkAdapter instance, copies all eighteen properties of
 * Win32_NetworkAdapter2 into a new object per adapter, and stores the resulting JSON array under
 * "Win32_NetworkAdapter" in WmiClass.htSets. Properties that WMI returns as null, or that cannot
 * be read, are left out of that adapter's element, because GetPropertyString yields null and the
 * serializer ignores nulls. The list is rebuilt from scratch each time, so the stored array
 * matches the latest run that got as far as the store.
 */
using System.Collections.Generic;
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;
namespace JALTELIO.API.WMI.WMI {
    //https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-networkadapter
    public class Win32_NetworkAdapter2 {
        /// <summary>
        /// Every field is a string and Query reads each one, so the keys in an element differ
        /// between adapters only by which values are null.
        /// </summary>
        public string AdapterType;
        public string Caption;
        public string CreationClassName;
        public string Description;
        public string DeviceID;
        public string ErrorDescription;
        public string GUID;
        public string MACAddress;
        public string Manufacturer;
        public string Name;
        public string NetConnectionID;
        public string PermanentAddress;
        public string PNPDeviceID;
        public string ProductName;
        public string ServiceName;
        public string Status;
        public string SystemCreationClassName;
        public string SystemName;

    }

    public class Win32_NetworkAdapter : WmiClass {

        override public void Query() {

            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            // If Connect or the enumeration throws, no partial list is stored; the exception goes
            // to WmiQueryExecuter and the old array stays.
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_NetworkAdapter");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            List<Win32_NetworkAdapter2> _Win32_NetworkAdapter = new List<Win32_NetworkAdapter2>();
            foreach (ManagementObject managementObject in searcher.Get()) {
                // A separate object per adapter; the array keeps the order in which WMI returned
                // the instances.
                Win32_NetworkAdapter2 w = new Win32_NetworkAdapter2();
                w.AdapterType = GetPropertyString(managementObject, "AdapterType");
                w.Caption = GetPropertyString(managementObject, "Caption");
                w.CreationClassName = GetPropertyString(managementObject, "CreationClassName");
                w.Description = GetPropertyString(managementObject, "Description");
                w.DeviceID = GetPropertyString(managementObject, "DeviceID");
                w.ErrorDescription = GetPropertyString(managementObject, "ErrorDescription");
                w.GUID = GetPropertyString(managementObject, "GUID");
                w.MACAddress = GetPropertyString(managementObject, "MACAddress");
                w.Manufacturer = GetPropertyString(managementObject, "Manufacturer");
                w.Name = GetPropertyString(managementObject, "Name");
                w.NetConnectionID = GetPropertyString(managementObject, "NetConnectionID");
                w.PermanentAddress = GetPropertyString(managementObject, "PermanentAddress");
                w.PNPDeviceID = GetPropertyString(managementObject, "PNPDeviceID");
                w.ProductName = GetPropertyString(managementObject, "ProductName");
                w.ServiceName = GetPropertyString(managementObject, "ServiceName");
                w.Status = GetPropertyString(managementObject, "Status");
                w.SystemCreationClassName = GetPropertyString(managementObject, "SystemCreationClassName");
                w.SystemName = GetPropertyString(managementObject, "SystemName");
                _Win32_NetworkAdapter.Add(w);
            }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            // Ignore drops null fields but keeps the element itself, so an adapter with every
            // property null still appears as {}.
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            string json = JsonConvert.SerializeObject(_Win32_NetworkAdapter, settings);
            lock (htSets.SyncRoot) {
                htSets["Win32_NetworkAdapter"] = json;
            }
        }
    }
}
