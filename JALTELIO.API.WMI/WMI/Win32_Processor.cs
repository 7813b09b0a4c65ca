/*
 * Queries Win32_Processor and stores a JSON array under "Win32_Processor" in WmiClass.htSets, one
 * Win32_Processor2 per returned instance. Numeric properties go through GetPropertyUInt16 or
 * GetPropertyUInt32 to match each field's width, and text properties go through GetPropertyString.
 * Numeric fields are value types, so a property that is missing, null or out of range is stored as
 * 0 rather than omitted, while a failed string read is dropped from the element. The list is
 * rebuilt on every timer tick.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;

namespace JALTELIO.API.WMI.WMI {
    //https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-processor
    public class Win32_Processor2 {
        /// <summary>
        /// Field widths match the readers in Query: ushort fields go through ushort.Parse and uint
        /// fields through uint.Parse, so a value wider than its field turns into 0.
        /// </summary>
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
        /// <summary>
        /// This can vary from run to run, so the stored value is whatever WMI reported at the last
        /// tick.
        /// </summary>
        public ushort LoadPercentage;
        /// <summary>
        /// Manufacturer is the one field Query does not read, so it stays null and never appears in
        /// the JSON.
        /// </summary>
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
    

    public class Win32_Processor : WmiClass {

        override public void Query() {

            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_Processor");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            // A fresh list per run; if WMI returns two instances the array has two elements, and
            // with none the JSON is "[]".
            List<Win32_Processor2> _Win32_Processor = new List<Win32_Processor2>();
            foreach (ManagementObject managementObject in searcher.Get()) {
                // A new object per instance keeps values from one processor out of the next.
                Win32_Processor2 processor = new Win32_Processor2();
                processor.Architecture = GetPropertyUInt16(managementObject, "Architecture");
                processor.Family = GetPropertyUInt16(managementObject, "Family");
                processor.Level = GetPropertyUInt16(managementObject, "Level");
                // A null LoadPercentage makes ToString throw, and GetPropertyUInt16 turns that
                // into 0, which the JSON cannot tell apart from a real 0% load.
                processor.LoadPercentage = GetPropertyUInt16(managementObject, "LoadPercentage");
                processor.ProcessorType = GetPropertyUInt16(managementObject, "ProcessorType");
                processor.Revision = GetPropertyUInt16(managementObject, "Revision");
                processor.L2CacheSize = GetPropertyUInt32(managementObject, "L2CacheSize");
                processor.L2CacheSpeed = GetPropertyUInt32(managementObject, "L2CacheSpeed");
                processor.L3CacheSize = GetPropertyUInt32(managementObject, "L3CacheSize");
                processor.L3CacheSpeed = GetPropertyUInt32(managementObject, "L3CacheSpeed");
                // Example: a MaxClockSpeed of 3600 parses to 3600; a value of 5000000000 would
                // overflow uint and be stored as 0.
                processor.MaxClockSpeed = GetPropertyUInt32(managementObject, "MaxClockSpeed");
                processor.NumberOfCores = GetPropertyUInt32(managementObject, "NumberOfCores");
                processor.NumberOfEnabledCore = GetPropertyUInt32(managementObject, "NumberOfEnabledCore");
                processor.NumberOfLogicalProcessors = GetPropertyUInt32(managementObject, "NumberOfLogicalProcessors");
                processor.ThreadCount = GetPropertyUInt32(managementObject, "ThreadCount");
                // String reads follow; unlike the numeric ones above, a null result here removes
                // the key from this processor's element.
                processor.AssetTag = GetPropertyString(managementObject, "AssetTag");
                processor.Caption = GetPropertyString(managementObject, "Caption");
                processor.CreationClassName = GetPropertyString(managementObject, "CreationClassName");
                processor.Description = GetPropertyString(managementObject, "Description");
                processor.DeviceID = GetPropertyString(managementObject, "DeviceID");
                processor.ErrorDescription = GetPropertyString(managementObject, "ErrorDescription");
                processor.Name = GetPropertyString(managementObject, "Name");
                processor.OtherFamilyDescription = GetPropertyString(managementObject, "OtherFamilyDescription");
                processor.PartNumber = GetPropertyString(managementObject, "PartNumber");
                processor.PNPDeviceID = GetPropertyString(managementObject, "PNPDeviceID");
                processor.ProcessorId = GetPropertyString(managementObject, "ProcessorId");
                processor.Role = GetPropertyString(managementObject, "Role");
                processor.SerialNumber = GetPropertyString(managementObject, "SerialNumber");
                processor.SocketDesignation = GetPropertyString(managementObject, "SocketDesignation");
                processor.Status = GetPropertyString(managementObject, "Status");
                processor.Stepping = GetPropertyString(managementObject, "Stepping");
                processor.SystemCreationClassName = GetPropertyString(managementObject, "SystemCreationClassName");
                processor.SystemName = GetPropertyString(managementObject, "SystemName");
                processor.UniqueId = GetPropertyString(managementObject, "UniqueId");
                processor.Version = GetPropertyString(managementObject, "Version");

                _Win32_Processor.Add(processor);
            }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            // Ignore drops only null strings; all fifteen numeric fields are always written.
            string json = JsonConvert.SerializeObject(_Win32_Processor, settings);
            lock (htSets.SyncRoot) {
                // Replacing the entry under SyncRoot means GetWmiData and Print, which enumerate
                // under the same lock, see either the old array or the new one.
                htSets["Win32_Processor"] = json;
            }

        }

    }
}
