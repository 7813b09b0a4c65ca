using System;
using System.Collections.Generic;
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;

namespace JALTELIO.API.WMI.WMI {
    //https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-processor
    public class Win32_Processor2 {
        public ushort Architecture;
        public string AssetTag;
        public string Caption;
        public string CreationClassName;
        public string Description;
        public string DeviceID;
        public string ErrorDescription;
        public ushort Family;
        public uint L2CacheSize;
        public uint L2CacheSpeed;
        public uint L3CacheSize;
        public uint L3CacheSpeed;
        public ushort Level;
        public ushort LoadPercentage;
        public string Manufacturer;
        public uint MaxClockSpeed;
        public string Name;
        public uint NumberOfCores;
        public uint NumberOfEnabledCore;
        public uint NumberOfLogicalProcessors;
        public string OtherFamilyDescription;
        public string PartNumber;
        public string PNPDeviceID;
        public string ProcessorId;
        public ushort ProcessorType;
        public ushort Revision;
        public string Role;
        public string SerialNumber;
        public string SocketDesignation;
        public string Status;
        public string Stepping;
        public string SystemCreationClassName;
        public string SystemName;
        public uint ThreadCount;
        public string UniqueId;
        public string Version;
    }
    

    /// <summary>
    /// One element per processor instance. Numeric fields read as 0 when the value is absent,
    /// unparsable or too large for the field.
    /// </summary>
    public class Win32_Processor : WmiClass {

        override public void Query() {

            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            // The provider acts under the calling thread's identity.
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            // A connect failure throws before any field is read, and the executer keeps the
            // previous entry.
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_Processor");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            List<Win32_Processor2> _Win32_Processor = new List<Win32_Processor2>();
            foreach (ManagementObject managementObject in searcher.Get()) {
                // A new object for each processor, so a value missing on a second socket does not
                // inherit one from the first.
                Win32_Processor2 proccessor = new Win32_Processor2();
                // Values are converted through their text, e.g. an Architecture of 9 becomes "9"
                // and then 9. Anything above 65535 reads as 0.
                proccessor.Architecture = GetPropertyUInt16(managementObject, "Architecture");
                proccessor.Family = GetPropertyUInt16(managementObject, "Family"); ;
                proccessor.Level = GetPropertyUInt16(managementObject, "Level"); ;
                // The current load changes between runs, so this entry and the snapshot hash can
                // change every 30 seconds even when the hardware does not.
                proccessor.LoadPercentage = GetPropertyUInt16(managementObject, "LoadPercentage") ;
                proccessor.ProcessorType = GetPropertyUInt16(managementObject, "ProcessorType"); ;
                proccessor.Revision = GetPropertyUInt16(managementObject, "Revision"); ;
                // Cache sizes and clock speeds use uint. A MaxClockSpeed of 3600 is stored as
                // 3600.
                proccessor.L2CacheSize = GetPropertyUInt32(managementObject, "L2CacheSize");
                proccessor.L2CacheSpeed = GetPropertyUInt32(managementObject, "L2CacheSpeed");
                proccessor.L3CacheSize = GetPropertyUInt32(managementObject, "L3CacheSize");
                proccessor.L3CacheSpeed = GetPropertyUInt32(managementObject, "L3CacheSpeed");
                proccessor.MaxClockSpeed = GetPropertyUInt32(managementObject, "MaxClockSpeed");
                proccessor.NumberOfCores = GetPropertyUInt32(managementObject, "NumberOfCores");
                proccessor.NumberOfEnabledCore = GetPropertyUInt32(managementObject, "NumberOfEnabledCore");
                proccessor.NumberOfLogicalProcessors = GetPropertyUInt32(managementObject, "NumberOfLogicalProcessors");
                proccessor.ThreadCount = GetPropertyUInt32(managementObject, "ThreadCount");
                // Strings stay null when absent, unlike the numeric fields above, which become 0.
                proccessor.AssetTag = GetPropertyString(managementObject, "AssetTag");
                proccessor.Caption = GetPropertyString(managementObject, "Caption");
                proccessor.CreationClassName = GetPropertyString(managementObject, "CreationClassName");
                proccessor.Description = GetPropertyString(managementObject, "Description");
                proccessor.DeviceID = GetPropertyString(managementObject, "DeviceID");
                proccessor.ErrorDescription = GetPropertyString(managementObject, "ErrorDescription");
                proccessor.Name = GetPropertyString(managementObject, "Name");
                proccessor.OtherFamilyDescription = GetPropertyString(managementObject, "OtherFamilyDescription");
                proccessor.PartNumber = GetPropertyString(managementObject, "PartNumber");
                proccessor.PNPDeviceID = GetPropertyString(managementObject, "PNPDeviceID");
                proccessor.ProcessorId = GetPropertyString(managementObject, "ProcessorId");
                proccessor.Role = GetPropertyString(managementObject, "Role");
                proccessor.SerialNumber = GetPropertyString(managementObject, "SerialNumber");
                proccessor.SocketDesignation = GetPropertyString(managementObject, "SocketDesignation");
                proccessor.Status = GetPropertyString(managementObject, "Status");
                proccessor.Stepping = GetPropertyString(managementObject, "Stepping");
                proccessor.SystemCreationClassName = GetPropertyString(managementObject, "SystemCreationClassName");
                proccessor.SystemName = GetPropertyString(managementObject, "SystemName");
                proccessor.UniqueId = GetPropertyString(managementObject, "UniqueId");
                proccessor.Version = GetPropertyString(managementObject, "Version");

                _Win32_Processor.Add(proccessor);
            }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            string lstString = JsonConvert.SerializeObject(_Win32_Processor, settings);
            lock (htSets.SyncRoot) {
                // The key becomes the entry's type, and its JSON is Base64-encoded into each
                // snapshot.
                htSets["Win32_Processor"] = lstString;
            }

        }

    }
}
