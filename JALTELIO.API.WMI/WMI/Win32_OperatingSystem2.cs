/*
 * Declares a data holder with 27 public string fields for operating-system properties; every field
 * starts null until assigned.
 */
using System;
using System.Management;
using Newtonsoft.Json;


namespace JALTELIO.API.WMI.WMI {
    /// <summary>
    /// Under the NullValueHandling.Ignore settings the query classes use, any field left null here
    /// would be omitted from the JSON.
    /// </summary>
    public class Win32_OperatingSystem2 {

        public string BootDevice;
        public string BuildNumber;
        public string BuildType;
        public string Caption;
        public string CodeSet;
        public string CountryCode;
        public string CreationClassName;
        public string CSCreationClassName;
        public string CSDVersion;
        public string CSName;
        public string Description;
        public string Locale;
        public string Manufacturer;
        public string Name;
        public string Organization;
        public string OSArchitecture;
        public string OtherTypeDescription;
        public string PlusProductID;
        public string PlusVersionNumber;
        public string RegisteredUser;
        public string SerialNumber;
        public string Status;
        public string SystemDevice;
        public string SystemDirectory;
        public string SystemDrive;
        public string Version;
        public string WindowsDirectory;


    }
}
