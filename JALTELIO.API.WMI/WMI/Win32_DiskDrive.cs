/*
 * Queries Win32_DiskDrive and stores a JSON array under "Win32_DiskDrive" in WmiClass.htSets, one
 * element per drive, reading five properties: Caption, DeviceID, Manufacturer, SerialNumber and
 * Size. The other string fields stay null and are omitted.
 */
using System.Collections.Generic;
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;
namespace JALTELIO.API.WMI.WMI {
    public class Win32_DiskDrive2 {

        public string Caption;
        public string CompressionMethod;
        public string CreationClassName;
        public string Description;
        public string DeviceID;
        public string ErrorDescription;
        public string ErrorMethodology;
        public string FirmwareRevision;
        public string InterfaceType;
        public string Manufacturer;
        public string MediaType;
        public string Model;
        public string Name;
        public string PNPDeviceID;
        public string SerialNumber;
        /// <summary>
        /// Size is a ulong, so it is never dropped as null; a drive whose Size is missing or
        /// unparsable is written as "Size":0.
        /// </summary>
        public ulong Size;
        public string Status;
        public string SystemCreationClassName;
        public string SystemName;

    }

    public class Win32_DiskDrive : WmiClass {

        override public void Query() {

            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_DiskDrive");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            // One list per run; with no drives the stored JSON is "[]".
            List<Win32_DiskDrive2> _Win32_DiskDrive = new List<Win32_DiskDrive2>();
            foreach (ManagementObject managementObject in searcher.Get()) {
                Win32_DiskDrive2 diskDrive = new Win32_DiskDrive2();
                diskDrive.Caption = GetPropertyString(managementObject, "Caption");
                diskDrive.DeviceID = GetPropertyString(managementObject, "DeviceID");
                diskDrive.Manufacturer = GetPropertyString(managementObject, "Manufacturer");
                diskDrive.SerialNumber = GetPropertyString(managementObject, "SerialNumber");
                // GetPropertyUInt64 parses the value's text, so a size such as 256052966400,
                // beyond uint's 4294967295, still fits.
                diskDrive.Size = GetPropertyUInt64(managementObject, "Size");

                _Win32_DiskDrive.Add(diskDrive);
            }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            string json = JsonConvert.SerializeObject(_Win32_DiskDrive, settings);
            // Replacing the key keeps a single, latest array for this class in the shared table.
            lock (htSets.SyncRoot) {
                htSets["Win32_DiskDrive"] = json;
            }

        }

    }
}
