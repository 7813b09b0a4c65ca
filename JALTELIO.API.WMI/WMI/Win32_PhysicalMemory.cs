/*
 * Reads the memory modules reported by the local WMI root\cimv2 namespace and copies five
 * properties of each into a list of Win32_PhysicalMemory2 objects. It then serializes that list to
 * JSON and stores the text in the inherited htSets table under the key Win32_PhysicalMemory, so
 * one Query call does the whole read-and-store cycle.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Management;
using JALTELIO.API.WMI.WMI;

namespace JALTELIO.API.WMI.WMI
{
    public class Win32_PhysicalMemory : WmiClass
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
            // Connecting before the search makes a connection failure throw here, before any
            // result is read, so htSets keeps whatever entry it held before.
            scope.Connect();

            // 构造查询语句
            var query = new ObjectQuery("SELECT * FROM Win32_PhysicalMemory");
            var searcher = new ManagementObjectSearcher(scope, query);

            // 用于存储查询结果的列表
            var physicalMemoryList = new List<Win32_PhysicalMemory2>();

            // 遍历查询结果
            foreach (ManagementObject mo in searcher.Get())
            {
                var physicalMemory = new Win32_PhysicalMemory2
                {
                    Manufacturer = Util.GetPropertyString(mo, "Manufacturer"),
                    Capacity = Util.GetPropertyUInt64(mo, "Capacity"),
                    PartNumber = Util.GetPropertyString(mo, "PartNumber"),
                    ConfiguredClockSpeed = Util.GetPropertyUInt32(mo, "ConfiguredClockSpeed"),
                    ConfiguredVoltage = Util.GetPropertyUInt32(mo, "ConfiguredVoltage"),
                };
                physicalMemoryList.Add(physicalMemory);
            }

            JsonSerializerSettings settings = new JsonSerializerSettings();
            // Properties whose value is null are left out of the JSON rather than written as null.
            settings.NullValueHandling = NullValueHandling.Ignore;

            string json = JsonConvert.SerializeObject(physicalMemoryList, settings);

            lock (htSets.SyncRoot)
            {
                // Assigning by key replaces any earlier result, and when no modules are found the
                // stored text is an empty JSON array.
                htSets["Win32_PhysicalMemory"] = json;
            }
        }
    }
}
