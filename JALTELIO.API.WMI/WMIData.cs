/*
 * WmiObject pairs an htSets key with its Base64-encoded JSON; WmiData bundles a list of these with
 * a 32-bit hash.
 */
using System;
using System.Collections.Generic;

namespace JALTELIO.API.WMI {
    public class WmiObject {
        public string type;
        public string data;
        public WmiObject(String _type, String _data) {
            type = _type;
            data = _data;
        }

    }
    public class WmiData {
        public uint hash;
        public List<WmiObject> objects = new List<WmiObject>();
    }
}
