using System;
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;

namespace JALTELIO.API.WMI.WMI {
    /// <summary>
    /// Shape of the stored BIOS entry. Query fills only seven of these fields, and the others are
    /// left out of the JSON.
    /// </summary>
    public class Win32_BIOS2 {
        public string[] BIOSVersion;
        public string BuildNumber;
        public string Caption;
        public string CodeSet;
        public string CurrentLanguage;
        public string Description;
        public string IdentificationCode;
        public string LanguageEdition;
        public string Manufacturer;
        public string Name;
        public string OtherTargetOS;
        public string SerialNumber;
        public string SMBIOSBIOSVersion;
        public string SoftwareElementID;
        public string Status;
        public string Version;
}

    public class Win32_BIOS : WmiClass {

        /// <summary>
        /// Rebuilds the entry on each run. With several instances, each one overwrites the same
        /// object, so the last one wins. With none, an empty object is stored.
        /// </summary>
        override public void Query() {

            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            // The provider runs under the identity of the calling thread.
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            // Throws if the namespace cannot be reached. The executer catches this, and the
            // previous entry stays in the table.
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_BIOS");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            Win32_BIOS2 _Win32_BIOS = new Win32_BIOS2();
            foreach (ManagementObject managementObject in searcher.Get()) {
                _Win32_BIOS.Manufacturer =  GetPropertyString(managementObject, "Manufacturer");
                _Win32_BIOS.BuildNumber = GetPropertyString(managementObject, "BuildNumber");
                _Win32_BIOS.Caption = GetPropertyString(managementObject, "Caption");
                _Win32_BIOS.Description = GetPropertyString(managementObject, "Description");
                _Win32_BIOS.Name = GetPropertyString(managementObject, "Name");
                _Win32_BIOS.SerialNumber = GetPropertyString(managementObject, "SerialNumber");
                _Win32_BIOS.Version = GetPropertyString(managementObject, "Version");

            }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            string json = JsonConvert.SerializeObject(_Win32_BIOS, settings);
            // This key becomes the entry's type in snapshots and sets its place in the sorted
            // list.
            lock (htSets.SyncRoot) {
                htSets["Win32_BIOS2"] = json;
            }
        }
    }
}
