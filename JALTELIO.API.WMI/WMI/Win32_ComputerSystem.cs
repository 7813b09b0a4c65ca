/*
 * Queries Win32_ComputerSystem on the local machine, fills a single Win32_ComputerSystem2 with
 * seven string properties and stores its JSON under "Win32_ComputerSystem" in WmiClass.htSets.
 * String fields that are not read stay null and are dropped by NullValueHandling.Ignore. The bool,
 * ushort and uint fields are never null, so they are always written with their defaults. A stored
 * entry therefore reads like
 * {"AdminPasswordStatus":0,"AutomaticManagedPagefile":false,...,"Caption":"...",...} for those
 * value fields on every machine.
 */
using System.Management;
using Newtonsoft.Json;
using static JALTELIO.API.WMI.Util;

namespace JALTELIO.API.WMI.WMI {
    //Win32_ComputerSystem
    //https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-computersystem
    public class Win32_ComputerSystem2 {
        /// <summary>
        /// Query sets no value-type field such as this one, so each serializes as 0 or false on
        /// every run.
        /// </summary>
        public ushort AdminPasswordStatus;
        public bool AutomaticManagedPagefile;
        public bool AutomaticResetBootOption;
        public bool AutomaticResetCapability;
        public ushort BootOptionOnLimit;
        public ushort BootOptionOnWatchDog;
        public bool BootROMSupported;
        public string BootupState;
        public string Caption;
        public ushort ChassisBootupState;
        public string ChassisSKUNumber;
        public string CreationClassName;
        public bool DaylightInEffect;
        public string Description;
        public string DNSHostName;
        public string Domain;
        public ushort DomainRole;
        public bool EnableDaylightSavingsTime;
        public ushort FrontPanelResetStatus;
        public bool HypervisorPresent;
        public bool InfraredSupported;
        public ushort KeyboardPasswordStatus;
        public string LastLoadInfo;
        public string Manufacturer;
        public string Model;
        public string Name;
        public string NameFormat;
        public bool NetworkServerModeEnabled;
        /// <summary>
        /// This is likewise written as 0 here; the processor count read from WMI appears in the
        /// Win32_Processor entry.
        /// </summary>
        public uint NumberOfLogicalProcessors;
        public uint NumberOfProcessors;
        public bool PartOfDomain;
        public ushort PCSystemType;
        public ushort PCSystemTypeEx;
        public bool PowerManagementSupported;
        public ushort PowerOnPasswordStatus;
        public ushort PowerState;
        public ushort PowerSupplyState;
        public string PrimaryOwnerContact;
        public string PrimaryOwnerName;
        public ushort ResetCapability;
        public string Status;
        public string SystemFamily;
        public string SystemSKUNumber;
        public ushort SystemStartupDelay;
        public string SystemType;
        public ushort ThermalState;
        public string UserName;
        public ushort WakeUpType;
        public string Workgroup;
    }

    public class Win32_ComputerSystem : WmiClass {

        override public void Query() {
            
            //s/http://social.msdn.microsoft.com/forums/en-us/clr/thread/33661b1e-e511-437b-a62d-4d1cd23e881e
            ConnectionOptions ConOptions = new ConnectionOptions();
            ConOptions.Impersonation = ImpersonationLevel.Impersonate;
            ManagementScope manScope = new ManagementScope(@"\\.\root\cimv2", ConOptions);
            // A failed Connect or query throws out of Query; the timer callback logs it and the
            // old entry in htSets stays.
            manScope.Connect();
            ObjectQuery objQuery = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(manScope, objQuery);

            Win32_ComputerSystem2 _Win32_ComputerSystem = new Win32_ComputerSystem2();
            // If several instances come back, each overwrites the same object and the last one's
            // strings remain; with none, the JSON holds only the value-type defaults.
            foreach (ManagementObject managementObject in searcher.Get()) {
                _Win32_ComputerSystem.Caption = GetPropertyString(managementObject, "Caption");
                _Win32_ComputerSystem.Manufacturer = GetPropertyString(managementObject, "Manufacturer");
                _Win32_ComputerSystem.Model = GetPropertyString(managementObject, "Model");
                _Win32_ComputerSystem.Name = GetPropertyString(managementObject, "Name");
                _Win32_ComputerSystem.SystemFamily = GetPropertyString(managementObject, "SystemFamily");
                _Win32_ComputerSystem.SystemSKUNumber = GetPropertyString(managementObject, "SystemSKUNumber");
                _Win32_ComputerSystem.SystemType = GetPropertyString(managementObject, "SystemType");
            }
            var settings = new Newtonsoft.Json.JsonSerializerSettings();
            // Ignore drops only null references, which is why the value-type defaults still
            // appear.
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
            string json = JsonConvert.SerializeObject(_Win32_ComputerSystem, settings);
            lock (htSets.SyncRoot) {
                htSets["Win32_ComputerSystem"] = json;
            }
            
        }

    }
}
