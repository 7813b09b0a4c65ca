/*
 * Runs one WmiClass's Query on a System.Threading.Timer, first after dueTime and then every period
 * milliseconds. Any exception is caught and logged through Debugger.Log, and the next tick tries
 * again.
 */
using System;
using JALTELIO.API.WMI.WMI;

namespace JALTELIO.API.WMI {
    class WmiQueryExecuter {
        System.Threading.Timer timer;
        void TimerCallback(Object state) {
            WmiClass obj = (WmiClass)state;
            try {
                obj.Query();
            } catch (Exception e) {
                System.Diagnostics.Debugger.Log(0, null, ("WMI!" + e.Message));
            }
        }

        internal WmiQueryExecuter(WmiClass obj, int dueTime, int period) {
            timer = new System.Threading.Timer(TimerCallback, obj, dueTime, period);
        }

        internal void Stop() {
            timer.Dispose();
        }
    }
}
