/*
 * Declares a holder for physical-memory properties that mixes strings with numeric, bool and
 * DateTime fields.
 */
using System;
using System.Management;
using Newtonsoft.Json;
namespace JALTELIO.API.WMI.WMI {
    public class Win32_PhysicalMemory2 {
        public uint Attributes;
        public string BankLabel;
        /// <summary>
        /// Capacity needs ulong: a 16 GiB module is 17179869184, past uint's 4294967295.
        /// </summary>
        public ulong Capacity;
        public string Caption;
        public uint ConfiguredClockSpeed;
        public uint ConfiguredVoltage;
        public string CreationClassName;
        public ushort DataWidth;
        public string Description;
        public string DeviceLocator;
        public ushort FormFactor;
        public bool HotSwappable;
        /// <summary>
        /// DateTime and the other value-type fields are never null, so the serializer writes them
        /// even when unset; InstallDate would then appear as 0001-01-01T00:00:00.
        /// </summary>
        public DateTime InstallDate;
        public ushort InterleaveDataDepth;
        public uint InterleavePosition;
        public string Manufacturer;
        public uint MaxVoltage;
        public ushort MemoryType;
        public uint MinVoltage;
        public string Model;
        public string Name;
        public string OtherIdentifyingInfo;
        public string PartNumber;
        public uint PositionInRow;
        public bool PoweredOn;
        public bool Removable;
        public bool Replaceable;
        public string SerialNumber;
        public string SKU;
        public uint SMBIOSMemoryType;
        public uint Speed;
        public string Status;
        public string Tag;
        public ushort TotalWidth;
        public ushort TypeDetail;
        public string Version;
    }
}
