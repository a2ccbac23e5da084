using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings
{
    /// <summary>
    /// Embryx device settings 
    /// </summary>
    public enum DeviceCreationSettings
    {
        /// <summary>
        /// System Device name
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Name", MinDataLength = 1)]
        [DeviceCompatibility(DeviceType.AllDevices)]
        Name = 0,

        /// <summary>
        /// Modbus address
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Modbus Address", NameLocKey = "", DescriptionKey = "Modbus Address. Warning: Address cannot be changed after creation.", DescriptionLocKey = "", MinDataLength = 1, ValidationRegex = "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", DataType = typeof(int))]
        [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC201 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.ECM_C | DeviceType.ECM_CL | DeviceType.ECM_CH | DeviceType.ECM_L | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.GenesisPanel485 | DeviceType.T2000 | DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 | DeviceType.NGC40Panel)]
        ModbusAddress = 1,

        //CANbusAddress
        /// <summary>
        /// CANbus address
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "CANbus Address", NameLocKey = "", DescriptionKey = "CANbus Address. Warning: Address cannot be changed after creation.", DescriptionLocKey = "", MinDataLength = 1, ValidationRegex = "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", DataType = typeof(int)), DeviceCompatibility(DeviceType.DCM | DeviceType.DTM)]
        CANbusAddress = 2,


        /// <summary>
        /// Single Read
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Single Read?", NameLocKey = "", DescriptionKey = "", DescriptionLocKey = "", DataType = typeof(bool))]
        [DeviceCompatibility(DeviceType.TC1818_All)]
        SingleRead = 3,

        /// <summary>
        /// Serial number
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Serial Number", NameLocKey = "", DescriptionKey = "", DescriptionLocKey = "")]
        [DeviceCompatibility(DeviceType.Bridge)]
        SerialNumber = 4,

        /// <summary>
        /// ECM 16CH / ECM 32CH Subtype
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Subtype", NameLocKey = "", DescriptionKey = "", DescriptionLocKey = "", DataType = typeof(Subtype))]
        [DeviceCompatibility(DeviceType.ECM)]
        Subtype = 5,

        // Genesis Panel 485 / T2000
        /// <summary>
        /// Number of circuits
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Number of Circuits", MinDataLength = 1, ValidationRegex = "^\\d+$", DataType = typeof(int))]
        [DeviceCompatibility(DeviceType.GenesisPanel485 | DeviceType.T2000)]
        NumberOfCircuits = 6,

        // NGC40 Panel
        /// <summary>
        /// HTC card slots
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "HTC Card Slots", NonPresetValue = "ex: 1,2,5-8,10", ValidationRegex = @"^(((\d+)|(\d+-\d+))(,((\d+)|(\d+-\d+)))*)$")]
        [DeviceCompatibility(DeviceType.None)]
        HTCCardSlots = 7,

        // NGC40 Panel
        /// <summary>
        /// HTC3 card slots
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "HTC3 Card Slots", NonPresetValue = "ex: 1,2,5-8,10", ValidationRegex = @"^(((\d+)|(\d+-\d+))(,((\d+)|(\d+-\d+)))*)$")]
        [DeviceCompatibility(DeviceType.None)]
        HTC3CardSlots = 8,

        // Sub Circuit Controllers
        /// <summary>
        /// Starting circuit number
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Starting Circuit Number", MinDataLength = 1, ValidationRegex = @"^\d+$", DataType = typeof(int))]
        [DeviceCompatibility(DeviceType.TC101 | DeviceType.TC202 | DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM2 | DeviceType.TCM18 | DeviceType.DCM | DeviceType.TS101 | DeviceType.TS202 | DeviceType.TS366 | DeviceType.AS_TS366 | DeviceType.TS566 | DeviceType.SteamController)]
        StartingCircuitNumber = 9,

        /// <summary>
        /// NGC 30 module card slots
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "NGC30 Card Slots", NonPresetValue = @"ex: 1,2,5-8,10", ValidationRegex = @"^(((\d+)|(\d+-\d+))(,((\d+)|(\d+-\d+)))*)$")]
        [DeviceCompatibility(DeviceType.NGC30_Module)]
        NGC30CardSlots = 10,

        // NV910/NV920 100T
        /// <summary>
        /// Circuit 1 modbus address
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Modbus Address", MinDataLength = 1, ValidationRegex = "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", DataType = typeof(int))]
        [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920 | DeviceType.NGC30_Module)]
        Circuit1ModbusAddress = 11,

        /// <summary>
        /// Circuit 1 modbus subaddress
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Modbus Subaddress", MinDataLength = 1, ValidationRegex = "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", DataType = typeof(int))]
        [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920)]
        Circuit1ModbusSubaddress = 12,

        /// <summary>
        /// Circuit 1 circuit number
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Circuit Number", MinDataLength = 1, ValidationRegex = "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", DataType = typeof(byte))]
        [DeviceCompatibility(DeviceType.NV910 | DeviceType.NV920)]
        Circuit1CircuitNumber = 13,

        /// <summary>
        /// Hardware ID
        /// </summary>
        // HTC / HTC-3
        [EmbryxSettingMetadata(NameKey = "CANbus Address", NameLocKey = "", DescriptionKey = "", DescriptionLocKey = "", MinDataLength = 1, ValidationRegex = @"^[0-9A-Fa-f]{1,8}$")]
        [DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
        HardwareId = 14,

        // Modem-connected controllers; kept when a controller is replaced
        /// <summary>
        /// Modem IP address
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Modem IP Address")]
        [DeviceCompatibility(DeviceType.None)]
        ModemIpAddress = 15,

        /// <summary>
        /// Modem DNS name
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Modem DNS Name")]
        [DeviceCompatibility(DeviceType.None)]
        ModemDnsName = 16,

        /// <summary>
        /// Modem DNS reverse lookup
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Modem DNS Reverse Lookup", DataType = typeof(bool))]
        [DeviceCompatibility(DeviceType.None)]
        ModemDnsReverseLookup = 17,

        /// <summary>
        /// Modem BSM ID
        /// </summary>
        [EmbryxSettingMetadata(NameKey = "Modem BSM ID")]
        [DeviceCompatibility(DeviceType.None)]
        ModemBsmId = 18,
    }
}
