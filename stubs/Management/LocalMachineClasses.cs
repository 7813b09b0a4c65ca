// Stand-in for Windows WMI (System.Management): the Win32_* classes JALTELIO.API.WMI queries,
// answered from this Linux machine's /proc and /sys. A value the machine has no source for is left out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.Management
{
    internal static class LocalMachineClasses
    {
        private const string Dmi = "/sys/class/dmi/id/";

        internal static List<Dictionary<string, object>> Instances(string className)
        {
            switch (className)
            {
                case "Win32_Processor":
                    return Processor();
                case "Win32_NetworkAdapter":
                    return NetworkAdapters();
                case "Win32_DiskDrive":
                    return DiskDrives();
                case "Win32_ComputerSystem":
                    return One(new Dictionary<string, object> { { "Name", Environment.MachineName } },
                        "Manufacturer", Dmi + "sys_vendor", "Model", Dmi + "product_name", "SystemFamily", Dmi + "product_family",
                        "SystemSKUNumber", Dmi + "product_sku");
                case "Win32_ComputerSystemProduct":
                    return One(new Dictionary<string, object>(),
                        "UUID", Dmi + "product_uuid", "Name", Dmi + "product_name", "Vendor", Dmi + "sys_vendor",
                        "Version", Dmi + "product_version", "IdentifyingNumber", Dmi + "product_serial", "SKUNumber", Dmi + "product_sku");
                case "Win32_BIOS":
                    return One(new Dictionary<string, object>(),
                        "Manufacturer", Dmi + "bios_vendor", "Name", Dmi + "bios_version", "Version", Dmi + "bios_version",
                        "SerialNumber", Dmi + "product_serial");
                case "Win32_BaseBoard":
                    return One(new Dictionary<string, object>(),
                        "Manufacturer", Dmi + "board_vendor", "Product", Dmi + "board_name", "SerialNumber", Dmi + "board_serial",
                        "Version", Dmi + "board_version", "Tag", Dmi + "board_asset_tag");
                case "Win32_PhysicalMemory":
                    return One(new Dictionary<string, object> { { "Capacity", MemTotalBytes() } });
                case "Win32_PhysicalMemoryArray":
                    return One(new Dictionary<string, object>());
                case "Win32_DesktopMonitor":
                    return new List<Dictionary<string, object>>();
                default:
                    throw new ManagementException("Invalid class: " + className);
            }
        }

        /// <summary>
        /// One instance: the given values, plus each (property, file) pair whose file has a value.
        /// </summary>
        private static List<Dictionary<string, object>> One(Dictionary<string, object> properties, params string[] propertyFiles)
        {
            for (int i = 0; i + 1 < propertyFiles.Length; i += 2)
            {
                Put(properties, propertyFiles[i], ReadValue(propertyFiles[i + 1]));
            }
            return new List<Dictionary<string, object>> { properties };
        }

        private static List<Dictionary<string, object>> Processor()
        {
            var fields = new Dictionary<string, string>();
            int logical = 0;
            foreach (string line in ReadLines("/proc/cpuinfo"))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string key = line.Substring(0, colon).Trim();
                if (key == "processor")
                {
                    logical++;
                }
                else if (!fields.ContainsKey(key))
                {
                    fields[key] = line.Substring(colon + 1).Trim();
                }
            }

            var properties = new Dictionary<string, object> { { "DeviceID", "CPU0" }, { "SystemName", Environment.MachineName } };
            string value;
            if (fields.TryGetValue("model name", out value)) Put(properties, "Name", value);
            if (fields.TryGetValue("cpu cores", out value)) Put(properties, "NumberOfCores", value);
            double mhz;
            if (fields.TryGetValue("cpu MHz", out value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out mhz))
            {
                properties["MaxClockSpeed"] = (uint)Math.Round(mhz);
            }
            if (logical > 0)
            {
                properties["NumberOfLogicalProcessors"] = (uint)logical;
            }
            return new List<Dictionary<string, object>> { properties };
        }

        private static List<Dictionary<string, object>> NetworkAdapters()
        {
            var result = new List<Dictionary<string, object>>();
            foreach (string dir in SortedEntries("/sys/class/net"))
            {
                string name = Path.GetFileName(dir);
                var properties = new Dictionary<string, object>
                {
                    { "Name", name }, { "NetConnectionID", name }, { "SystemName", Environment.MachineName }
                };
                Put(properties, "DeviceID", ReadValue(Path.Combine(dir, "ifindex")));
                Put(properties, "MACAddress", ReadValue(Path.Combine(dir, "address")));
                result.Add(properties);
            }
            return result;
        }

        private static List<Dictionary<string, object>> DiskDrives()
        {
            var result = new List<Dictionary<string, object>>();
            foreach (string dir in SortedEntries("/sys/block"))
            {
                string name = Path.GetFileName(dir);
                if (name.StartsWith("loop") || name.StartsWith("ram") || name.StartsWith("zram"))
                {
                    continue;
                }
                var properties = new Dictionary<string, object> { { "DeviceID", "/dev/" + name } };
                Put(properties, "Caption", ReadValue(Path.Combine(dir, "device", "model")));
                Put(properties, "SerialNumber", ReadValue(Path.Combine(dir, "device", "serial")));
                ulong sectors;
                if (ulong.TryParse(ReadValue(Path.Combine(dir, "size")), out sectors))
                {
                    properties["Size"] = sectors * 512;
                }
                result.Add(properties);
            }
            return result;
        }

        private static object MemTotalBytes()
        {
            foreach (string line in ReadLines("/proc/meminfo"))
            {
                string[] parts = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                ulong kb;
                if (parts.Length >= 2 && parts[0] == "MemTotal" && ulong.TryParse(parts[1], out kb))
                {
                    return kb * 1024;
                }
            }
            return null;
        }

        private static void Put(Dictionary<string, object> properties, string name, object value)
        {
            if (value != null && !(value is string && ((string)value).Length == 0))
            {
                properties[name] = value;
            }
        }

        private static IEnumerable<string> SortedEntries(string directory)
        {
            return Directory.Exists(directory)
                ? Directory.GetFileSystemEntries(directory).OrderBy(d => d, StringComparer.Ordinal)
                : Enumerable.Empty<string>();
        }

        private static string[] ReadLines(string file)
        {
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        /// <summary>
        /// The trimmed text of a one-value file, or null where it is missing or unreadable.
        /// </summary>
        private static string ReadValue(string file)
        {
            try
            {
                return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
