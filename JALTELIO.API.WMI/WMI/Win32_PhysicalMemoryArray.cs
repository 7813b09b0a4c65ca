/*
 * Defines a flat record for one WMI Win32_PhysicalMemoryArray instance and a WmiClass subclass
 * whose Query fills it. Query connects to the local root\cimv2 namespace with impersonation and
 * enumerates every memory array. It copies each property through the Util.GetProperty helpers into
 * a Win32_PhysicalMemoryArray2, serializes the list to JSON and stores it in htSets under the key
 * Win32_PhysicalMemoryArray. The record's field names match the WMI property names and are also
 * the keys that appear in the JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Management;
using JALTELIO.API.WMI.WMI;

namespace JALTELIO.API.WMI.WMI
{
    /// <summary>
    /// Json.NET serializes these public fields under their own names, so renaming a field changes
    /// the JSON key that readers of htSets see.
    /// </summary>
    public class Win32_PhysicalMemoryArray2
    {
        public string Caption;
        public string CreationClassName;
        public uint Depth;
        public string Description;
        public uint Height;
        public bool HotSwappable;
        public ulong InstallDate;
        public ushort Location;
        public string Manufacturer;
        public uint MaxCapacity;
        public ulong MaxCapacityEx;
        public ushort MemoryDevices;
        public ushort MemoryErrorCorrection;
        public string Model;
        public string Name;
        public string OtherIdentifyingInfo;
        public string PartNumber;
        public bool PoweredOn;
        public bool Removable;
        public bool Replaceable;
        public string SerialNumber;
        public string SKU;
        public string Status;
        public string Tag;
        public ushort Use;
        public string Version;
        public uint Weight;
        public uint Width;
    }
    public class Win32_PhysicalMemoryArray : WmiClass
    {
        public override void Query()
        {
            // 设置连接选项
            var connectionOptions = new ConnectionOptions
            {
                Impersonation = ImpersonationLevel.Impersonate
            };

            // 创建管理范围
            var scope = new ManagementScope(@"\\.\root\cimv2", connectionOptions);
            // Connecting up front means an unreachable namespace throws here, before htSets is
            // touched.
            scope.Connect();

            // 构造查询语句
            var query = new ObjectQuery("SELECT * FROM Win32_PhysicalMemoryArray");
            var searcher = new ManagementObjectSearcher(scope, query);

            // 用于存储查询结果的列表
            var memoryArrayList = new List<Win32_PhysicalMemoryArray2>();

            // 遍历查询结果
            foreach (ManagementObject mo in searcher.Get())
            {
                // Each property is looked up by its string name, so a misspelled name compiles and
                // yields whatever the helper returns for that lookup; the helper's integer width
                // has to match the field type, for example UInt16 for Location and UInt64 for
                // MaxCapacityEx.
                var memoryArray = new Win32_PhysicalMemoryArray2
                {
                    Caption = Util.GetPropertyString(mo, "Caption"),
                    CreationClassName = Util.GetPropertyString(mo, "CreationClassName"),
                    Depth = Util.GetPropertyUInt32(mo, "Depth"),
                    Description = Util.GetPropertyString(mo, "Description"),
                    Height = Util.GetPropertyUInt32(mo, "Height"),
                    Location = Util.GetPropertyUInt16(mo, "Location"),
                    Manufacturer = Util.GetPropertyString(mo, "Manufacturer"),
                    MaxCapacity = Util.GetPropertyUInt32(mo, "MaxCapacity"),
                    MaxCapacityEx = Util.GetPropertyUInt64(mo, "MaxCapacityEx"),
                    MemoryDevices = Util.GetPropertyUInt16(mo, "MemoryDevices"),
                    MemoryErrorCorrection = Util.GetPropertyUInt16(mo, "MemoryErrorCorrection"),
                    Model = Util.GetPropertyString(mo, "Model"),
                    Name = Util.GetPropertyString(mo, "Name"),
                    OtherIdentifyingInfo = Util.GetPropertyString(mo, "OtherIdentifyingInfo"),
                    PartNumber = Util.GetPropertyString(mo, "PartNumber"),
                    SerialNumber = Util.GetPropertyString(mo, "SerialNumber"),
                    SKU = Util.GetPropertyString(mo, "SKU"),
                    Status = Util.GetPropertyString(mo, "Status"),
                    Tag = Util.GetPropertyString(mo, "Tag"),
                    Use = Util.GetPropertyUInt16(mo, "Use"),
                    Version = Util.GetPropertyString(mo, "Version"),
                    Weight = Util.GetPropertyUInt32(mo, "Weight"),
                    Width = Util.GetPropertyUInt32(mo, "Width"),
                };
                memoryArrayList.Add(memoryArray);
            }

            JsonSerializerSettings settings = new JsonSerializerSettings();
            // Ignore omits only null values, which here can come only from the string fields; the
            // uint, ushort, ulong and bool fields are value types and are always written.
            settings.NullValueHandling = NullValueHandling.Ignore;

            string jsonWithoutNull = JsonConvert.SerializeObject(memoryArrayList, settings);

            lock (htSets.SyncRoot)
            {
                // The keyed assignment overwrites the previous snapshot, and an empty enumeration
                // still stores an empty JSON array. Holding SyncRoot keeps this write from
                // interleaving with other code that locks the same object.
                htSets["Win32_PhysicalMemoryArray"] = jsonWithoutNull;
            }
        }
    }
}
