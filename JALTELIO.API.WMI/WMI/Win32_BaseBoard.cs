/*
 * Queries the local root\cimv2 namespace for Win32_BaseBoard, copies the properties of each
 * returned instance into one Win32_BaseBoard2, and stores it as JSON under the key
 * "Win32_BaseBoard" in the shared WmiClass.htSets table. Each run starts from a fresh object, so
 * values from an earlier run never carry into a later one. Properties that fail to read come back
 * null from GetPropertyString and are left out of the JSON.
 */
using System;
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;


namespace JALTELIO.API.WMI.WMI {
    //Win32_BaseBoard
    //https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-baseboard
    public class Win32_BaseBoard2 {
        /// <summary>
        /// Query fills every field here with one GetPropertyString call each, so a field is absent
        /// from the JSON only when WMI gave no readable value.
        /// </summary>
        public string Caption;
        public string CreationClassName;
        public string Description;
        public string Manufacturer;
        public string Model;
        public string Name;
        public string OtherIdentifyingInfo;
        public string PartNumber;
        public string Product;
        public string RequirementsDescription;
        public string SerialNumber;
        public string SKU;
        public string SlotLayout;
        public string Status;
        public string Tag;
        public string Version;
    }
    public class Win32_BaseBoard : WmiClass {

        override public void Query() {

            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            // Impersonate makes WMI run the query under the calling thread's identity.
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            // Connect throws if the namespace cannot be reached; the exception leaves Query and is
            // logged by WmiQueryExecuter.TimerCallback, and the previously stored JSON stays in
            // place.
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_BaseBoard");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            Win32_BaseBoard2 _Win32_BaseBoard = new Win32_BaseBoard2();
            // All instances write into the same object, so with two boards the second one's values
            // win; with none the stored JSON is "{}".
            foreach (ManagementObject managementObject in searcher.Get()) {
                _Win32_BaseBoard.Caption = GetPropertyString(managementObject, "Caption");
                _Win32_BaseBoard.CreationClassName = GetPropertyString(managementObject, "CreationClassName");
                _Win32_BaseBoard.Description = GetPropertyString(managementObject, "Description");
                _Win32_BaseBoard.Manufacturer = GetPropertyString(managementObject, "Manufacturer");
                _Win32_BaseBoard.Model = GetPropertyString(managementObject, "Model");
                _Win32_BaseBoard.Name = GetPropertyString(managementObject, "Name");
                _Win32_BaseBoard.OtherIdentifyingInfo = GetPropertyString(managementObject, "OtherIdentifyingInfo");
                _Win32_BaseBoard.PartNumber = GetPropertyString(managementObject, "PartNumber");
                _Win32_BaseBoard.Product = GetPropertyString(managementObject, "Product");
                _Win32_BaseBoard.RequirementsDescription = GetPropertyString(managementObject, "RequirementsDescription");
                _Win32_BaseBoard.SerialNumber = GetPropertyString(managementObject, "SerialNumber");
                _Win32_BaseBoard.SKU = GetPropertyString(managementObject, "SKU");
                _Win32_BaseBoard.SlotLayout = GetPropertyString(managementObject, "SlotLayout");
                _Win32_BaseBoard.Status = GetPropertyString(managementObject, "Status");
                _Win32_BaseBoard.Tag = GetPropertyString(managementObject, "Tag");
                _Win32_BaseBoard.Version = GetPropertyString(managementObject, "Version");
    }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            string json = JsonConvert.SerializeObject(_Win32_BaseBoard, settings);
            // Lock on SyncRoot because timer callbacks for the other classes write to the same
            // Hashtable, and GetWmiData and Print enumerate it under this same lock.
            lock (htSets.SyncRoot) {
                htSets["Win32_BaseBoard"] = json;
            }
        }
    }
}
