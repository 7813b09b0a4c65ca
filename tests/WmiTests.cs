using System;
using System.IO;
using System.Linq;
using System.Text;
using JALTELIO.API.WMI;
using JALTELIO.API.WMI.WMI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests
{
    public class WmiTests
    {
        [Fact]
        public void QueriesStoreThisMachinesInventoryInTheSnapshot()
        {
            new Win32_Processor().Query();
            new Win32_NetworkAdapter().Query();
            new Win32_DesktopMonitor().Query();

            WmiData data = WmiQueryExecuterManager.GetWmiData();
            var types = data.objects.Select(o => o.type).ToList();
            Assert.Equal(types.OrderBy(t => t).ToList(), types);
            Assert.Contains("Win32_Processor", types);

            JArray processors = Decode(data, "Win32_Processor");
            Assert.Equal(Environment.ProcessorCount, (int)processors[0]["NumberOfLogicalProcessors"]);
            Assert.False(string.IsNullOrEmpty((string)processors[0]["Name"]));

            string mac = File.ReadAllText("/sys/class/net/lo/address").Trim();
            JArray adapters = Decode(data, "Win32_NetworkAdapter");
            Assert.Contains(adapters, a => (string)a["Name"] == "lo" && (string)a["MACAddress"] == mac);

            Assert.Empty(Decode(data, "Win32_DesktopMonitor"));
        }

        private static JArray Decode(WmiData data, string type)
        {
            WmiObject entry = data.objects.Single(o => o.type == type);
            return JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(entry.data)));
        }
    }
}
