using System;
using System.Collections;
namespace JALTELIO.API.WMI.WMI {
    /// <summary>
    /// Each subclass runs one query and stores its JSON under its own key in a table shared by all
    /// subclasses.
    /// </summary>
    abstract public class WmiClass {
        /// <summary>
        /// Written from timer threads, so readers and writers lock SyncRoot.
        /// </summary>
        public static Hashtable htSets = new Hashtable();

        abstract public void Query();

        //quick way to display the list into the console and seperate the objects with the "-----" line
        public static void Print() {
            lock (htSets.SyncRoot) {
                foreach (System.Collections.DictionaryEntry de in htSets) {
                    Console.WriteLine(de.Value as string);
                    Console.WriteLine("----------------------------------------");
                }
            }
        }
    }
}
