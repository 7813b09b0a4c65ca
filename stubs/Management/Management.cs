// Stand-in for Windows WMI (System.Management): only the members JALTELIO.API.WMI calls.
// Instances come from this Linux machine (LocalMachineClasses), never from fixed values.
using System;
using System.Collections.Generic;

namespace System.Management
{
    public enum ImpersonationLevel
    {
        Impersonate
    }

    public class ConnectionOptions
    {
        public ImpersonationLevel Impersonation { get; set; }
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
            Path = path;
            Options = options;
        }

        public string Path { get; private set; }

        public ConnectionOptions Options { get; private set; }

        /// <summary>
        /// The local machine is always reachable.
        /// </summary>
        public void Connect()
        {
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> _properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// A property this machine has no value for throws, as WMI does for one it doesn't know.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            object value;
            if (!_properties.TryGetValue(propertyName, out value))
            {
                throw new ManagementException("Not found: " + propertyName);
            }
            return value;
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery _query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            _query = query;
        }

        /// <summary>
        /// The instances of the class named after FROM in "SELECT * FROM &lt;class&gt;".
        /// </summary>
        public IEnumerable<ManagementObject> Get()
        {
            string query = _query.QueryString.Trim();
            int from = query.LastIndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
            if (from < 0)
            {
                throw new ManagementException("Invalid query: " + query);
            }
            string className = query.Substring(from + 6).Trim();
            var result = new List<ManagementObject>();
            foreach (Dictionary<string, object> properties in LocalMachineClasses.Instances(className))
            {
                result.Add(new ManagementObject(properties));
            }
            return result;
        }
    }
}
