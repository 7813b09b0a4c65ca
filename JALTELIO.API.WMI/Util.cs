/*
 * Reads one property from a WMI object and converts it, turning every failure into a default. A
 * missing property, a null value (whose ToString throws) or text that does not parse gives null
 * for strings and 0 for the numeric readers.
 */
using System;

namespace JALTELIO.API.WMI {
    class Util {

        internal static string GetPropertyString(System.Management.ManagementObject m, string key) {
            try {
                return m.GetPropertyValue(key).ToString();
            } catch (Exception e) {
                return null;
            }
        }
        internal static ulong GetPropertyUInt64(System.Management.ManagementObject m, string key) {
            try {
                return ulong.Parse(m.GetPropertyValue(key).ToString());
            } catch (Exception e) {
                return 0;
            }
        }
        internal static uint GetPropertyUInt32(System.Management.ManagementObject m, string key) {
            try {
                return uint.Parse(m.GetPropertyValue(key).ToString());
            } catch (Exception e) {
                return 0;
            }
        }
        internal static ushort GetPropertyUInt16(System.Management.ManagementObject m, string key) {
            try {
                // A value above 65535, such as 70000, overflows ushort.Parse and also comes back
                // as 0.
                return ushort.Parse(m.GetPropertyValue(key).ToString());
            } catch (Exception e) {
                return 0;
            }
        }

    }
}
