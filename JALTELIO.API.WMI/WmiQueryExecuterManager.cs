/*
 * Starts one timer-driven WmiQueryExecuter per query class and can stop them all. GetWmiData reads
 * the JSON those queries last stored in WmiClass.htSets and packages it, Base64-encoded and sorted
 * by key, with a hash over the raw JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JALTELIO.API.WMI.WMI;

namespace JALTELIO.API.WMI {
    public class WmiQueryExecuterManager {
        //triggers every 30 seconds to acquire info
        readonly int t30sec = 1000 * 30;
        readonly int t1min = 1000 * 60;
        readonly int t5min = 1000 * 60 * 5;
        readonly int t24h = 1000 * 60 * 60 * 24;
        readonly List<WmiQueryExecuter> lstExecuter = new List<WmiQueryExecuter>();

        public void Start() {
            // Each executer first fires 30 seconds after Start and then every 30 seconds, so an
            // htSets that only these queries fill stays empty until the first runs finish.
            lstExecuter.Add(new WmiQueryExecuter(new Win32_BaseBoard(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_BIOS(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_ComputerSystem(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_ComputerSystemProduct(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_DesktopMonitor(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_DiskDrive(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_NetworkAdapter(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_PhysicalMemory(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_PhysicalMemoryArray(), t30sec, t30sec));
            lstExecuter.Add(new WmiQueryExecuter(new Win32_Processor(), t30sec, t30sec));
        }

        /// <summary>
        /// Disposing a timer stops future ticks but does not wait for a callback already running,
        /// so one more write to htSets can still land after Stop.
        /// </summary>
        public void Stop() {
            foreach (WmiQueryExecuter executer in lstExecuter) {
                executer.Stop();
            }

        }

        //collect the stored query results into a WmiData snapshot
        public static WmiData GetWmiData() {
            WmiData d = new WmiData();
            StringBuilder sb = new StringBuilder();
            lock (WmiClass.htSets.SyncRoot) {
                foreach (System.Collections.DictionaryEntry value in WmiClass.htSets) {
                    string type = value.Key as string;
                    string data = value.Value as string;
                    // The hash input is appended in Hashtable enumeration order, not in the
                    // key-sorted order applied to objects below.
                    sb.Append(data);
                    // Example: stored JSON "{}" becomes "e30=" and "[]" becomes "W10=".
                    d.objects.Add(new WmiObject(type, Convert.ToBase64String(Encoding.UTF8.GetBytes(data))));
                }
            }
            d.objects = d.objects.OrderBy(a => a.type).ToList();
            // GetHashCode returns an int; the cast reinterprets negatives, so -1 becomes
            // 4294967295.
            d.hash = (uint)sb.ToString().GetHashCode();
            return d;
        }

    }
}
