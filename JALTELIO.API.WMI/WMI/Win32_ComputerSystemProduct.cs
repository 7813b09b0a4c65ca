/*
 * Queries Win32_ComputerSystemProduct, copies all eight properties declared in
 * Win32_ComputerSystemProduct2 into one object and stores that object's JSON under
 * "Win32_ComputerSystemProduct" in WmiClass.htSets. The object is rebuilt on every timer run. The
 * write is done under the table's SyncRoot lock, which is shared with the other query classes and
 * the readers.
 */
using System;
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;

namespace JALTELIO.API.WMI.WMI {
    /// <summary>
    /// All fields are strings and Query reads all of them, so the JSON holds exactly the properties
    /// WMI returned with a non-null value.
    /// </summary>
    public class Win32_ComputerSystemProduct2 {
        public string Caption;
        public string Description;
        public string IdentifyingNumber;
        public string Name;
        public string SKUNumber;
        public string Vendor;
        public string Version;
        public string UUID;
    }

    public class Win32_ComputerSystemProduct : WmiClass {

        override public void Query() {

            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            // Connection failures throw out of Query and are caught and logged by
            // WmiQueryExecuter.
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_ComputerSystemProduct");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            Win32_ComputerSystemProduct2 _Win32_ComputerSystemProduct = new Win32_ComputerSystemProduct2();
            // With several instances the last one overwrites every field; with none the stored
            // value is "{}".
            foreach (ManagementObject managementObject in searcher.Get()) {
                _Win32_ComputerSystemProduct.Caption = GetPropertyString(managementObject, "Caption");
                _Win32_ComputerSystemProduct.Description = GetPropertyString(managementObject, "Description");
                _Win32_ComputerSystemProduct.IdentifyingNumber = GetPropertyString(managementObject, "IdentifyingNumber");
                _Win32_ComputerSystemProduct.Name = GetPropertyString(managementObject, "Name");
                _Win32_ComputerSystemProduct.SKUNumber = GetPropertyString(managementObject, "SKUNumber");
                _Win32_ComputerSystemProduct.Vendor = GetPropertyString(managementObject, "Vendor");
                _Win32_ComputerSystemProduct.Version = GetPropertyString(managementObject, "Version");
                _Win32_ComputerSystemProduct.UUID = GetPropertyString(managementObject, "UUID");
            }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            string json = JsonConvert.SerializeObject(_Win32_ComputerSystemProduct, settings);
            lock (htSets.SyncRoot) {
                // Assigning by key replaces the previous run's JSON rather than adding a second
                // entry.
                htSets["Win32_ComputerSystemProduct"] = json;
            }
        }
    }
}
