/*
 * Lists each value a gateway or bridge network device holds or reports as a byte enum member. Each
 * member carries an EmbryxSettingMetadata attribute with its strings, casing, display name and
 * order, category, permission, level, value type, inheritance and a value argument. A
 * DeviceCompatibility attribute names the device types that have the member. Gateway members
 * mostly use the first string "system" with a "config."-prefixed key; bridge members use "config"
 * with a dotted key such as "485Port1.baudRate". Numbers are set in explicit blocks, and any
 * unmarked member takes the previous value plus one. Some members name another member by its bare
 * number as their inherit source.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
public enum EmbryxNetworkDeviceSetting : byte
{
    /// <summary>
    /// Value 0; the first three strings are null, so Name carries only a display name, and
    /// AllNativeDevices ties it to every native device type rather than one.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "Name", 0, null, SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(DeviceType.AllNativeDevices)]
    Name,
    /// <summary>
    /// Value 1, gateway only; uses StringCasing.Ignore where most members use AllLower, and its
    /// last argument holds the restart warning it shares with GatewayId.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.siteid", "siteid", StringCasing.Ignore, "Site ID", 1, null, SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, null, "site01", 0, Unit.Empty, 0, 0, "Changing this setting will require a restart of the Gateway and may cause communications errors")]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    SiteId,
    /// <summary>
    /// Value 2; same gateway-only, Ignore-casing shape as SiteId with "gw01" as its value argument,
    /// and its third string "gatewayid" is reused by BridgeBackhaulGatewayId.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.gatewayid", "gatewayid", StringCasing.Ignore, "Genesis Gateway ID", 2, null, SettingCategory.Overview, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, null, "gw01", 0, Unit.Empty, 0, 0, "Changing this setting will require a restart of the Gateway and may cause communications errors")]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    GatewayId,
    /// <summary>
    /// Value 3; bridge only and CanRead, and the only member whose first string is "info" rather
    /// than "system" or "config".
    /// </summary>
    [EmbryxSettingMetadata("info", "modelCode", null, StringCasing.AllLower, "Model Code", 3, null, SettingCategory.Overview, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    ModelCode,
    [EmbryxSettingMetadata("system", "config.serverip", "serverip", StringCasing.AllLower, "IP Address", 0, null, SettingCategory.GenesisGateway, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "192.168.1.100", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    IpAddress = 10,
    /// <summary>
    /// Value 11; its order argument 2 places it after Subnet's 1, even though it is declared before
    /// Subnet.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.servergateway", "servergateway", StringCasing.AllLower, "Gateway", 2, null, SettingCategory.GenesisGateway, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "192.168.1.1", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Gateway,
    [EmbryxSettingMetadata("system", "config.serversubnet", "serversubnet", StringCasing.AllLower, "Subnet Mask", 1, null, SettingCategory.GenesisGateway, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "255.255.255.0", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Subnet,
    /// <summary>
    /// Value 13; typed string and, unlike the address members above it, has no pattern argument.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.serverport", "serverport", StringCasing.AllLower, "Server Port", 3, null, SettingCategory.GenesisGateway, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, null, "22", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Port,
    /// <summary>
    /// Value 14 by increment from Port; bridge only, CanRead, and like Name its first three strings
    /// are null.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "Bridge Unique ID", 4, null, SettingCategory.Overview, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    SerialNumber,
    /// <summary>
    /// Value 31. The port 1 members are split: IsRTU 31 and BaudRate 32, then DataSize 130,
    /// DataParity 131, StopBits 132 and EolTerm 136. A member inserted after Port1BaudRate would
    /// take 33 and share it with Port2IsRTU, since C# allows duplicate enum values.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port1.isRTU", "port1isrtu", StringCasing.AllLower, "Port 1(2 Wire RS485) Is RTU", 1, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port1IsRTU = 31,
    /// <summary>
    /// Value 32; typed NetworkDeviceBaudRateSetting, the same type CanClock and CanBitrate use.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port1.baudRate", "port1baud", StringCasing.AllLower, "Port 1(2 Wire RS485) Baud Rate", 2, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(NetworkDeviceBaudRateSetting), true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port1BaudRate,
    /// <summary>
    /// Value 130 restarts the numbering; its value argument PortDataSize.Seven matches
    /// Port2DataSize's.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port1.byteSize", "port1datasize", StringCasing.AllLower, "Port 1(2 Wire RS485) Data Size", 3, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(PortDataSize), true, true, InheritFrom.None, null, -1, null, false, null, PortDataSize.Seven, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port1DataSize = 130,
    /// <summary>
    /// Value 131 by increment from 130; value argument ParitySetting.None.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port1.dataParity", "port1dataparity", StringCasing.AllLower, "Port 1(2 Wire RS485) Data Parity", 4, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(ParitySetting), true, true, InheritFrom.None, null, -1, null, false, null, ParitySetting.None, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port1DataParity,
    /// <summary>
    /// Value 132; value argument PortStopBits.Two, the same as Port2StopBits.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port1.stopBits", "port1stopbits", StringCasing.AllLower, "Port 1(2 Wire RS485) Stop Bits", 5, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(PortStopBits), true, true, InheritFrom.None, null, -1, null, false, null, PortStopBits.Two, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port1StopBits,
    /// <summary>
    /// Value 136, explicit, so 133 to 135 stay free for the port 2 framing members; its value
    /// argument is the bool true although the declared type is YesNo.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port1.eolResistor", "port1eolterm", StringCasing.AllLower, "Port 1(2 Wire RS485) EOL Term", 6, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), true, true, InheritFrom.None, null, -1, null, false, null, true, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port1EolTerm = 136,
    /// <summary>
    /// Value 33, port 2's counterpart of Port1IsRTU; its order arguments from 11 upward keep port 2
    /// members after port 1's 1 to 6.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port2.isRTU", "port2isrtu", StringCasing.AllLower, "Port 2(4 Wire RS485) Is RTU", 11, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port2IsRTU = 33,
    /// <summary>
    /// Value 34 by increment, one below NetworkGateway's explicit 35.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port2.baudRate", "port2baud", StringCasing.AllLower, "Port 2(4 Wire RS485) Baud Rate", 12, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(NetworkDeviceBaudRateSetting), true, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port2BaudRate,
    /// <summary>
    /// Value 133, explicit, directly after Port1StopBits at 132.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port2.byteSize", "port2datasize", StringCasing.AllLower, "Port 2(4 Wire RS485) Data Size", 13, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(PortDataSize), true, true, InheritFrom.None, null, -1, null, false, null, PortDataSize.Seven, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port2DataSize = 133,
    /// <summary>
    /// Value 134 by increment from 133.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port2.dataParity", "port2dataparity", StringCasing.AllLower, "Port 2(4 Wire RS485) Data Parity", 14, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(ParitySetting), true, true, InheritFrom.None, null, -1, null, false, null, ParitySetting.None, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port2DataParity,
    /// <summary>
    /// Value 135; the explicit number equals what the increment gives, so it stays 135 even if
    /// members above it move.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port2.stopBits", "port2stopbits", StringCasing.AllLower, "Port 2(4 Wire RS485) Stop Bits", 15, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(PortStopBits), true, true, InheritFrom.None, null, -1, null, false, null, PortStopBits.Two, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port2StopBits = 135,
    /// <summary>
    /// Value 137, one after Port1EolTerm's 136.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port2.eolResistor", "port2eolterm", StringCasing.AllLower, "Port 2(4 Wire RS485) EOL Term", 16, null, SettingCategory.ModbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), true, true, InheritFrom.None, null, -1, null, false, null, true, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    Port2EolTerm = 137,
    /// <summary>
    /// Value 81 starts the CAN run: CanClock 81, CanBitrate 82, CanProtocol 83, CanTermination 84.
    /// The first three CAN members have null first and second strings, and both of their boolean
    /// arguments are false.
    /// </summary>
    [EmbryxSettingMetadata(null, null, "canclock", StringCasing.AllLower, "Clock Rate", 1, null, SettingCategory.CanbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(NetworkDeviceBaudRateSetting), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    CanClock = 81,
    /// <summary>
    /// Value 82; shares the NetworkDeviceBaudRateSetting type with CanClock.
    /// </summary>
    [EmbryxSettingMetadata(null, null, "canbitrate", StringCasing.AllLower, "Bit Rate", 2, null, SettingCategory.CanbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(NetworkDeviceBaudRateSetting), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    CanBitrate,
    /// <summary>
    /// Value 83; typed int, where the other CAN members use NetworkDeviceBaudRateSetting or YesNo.
    /// </summary>
    [EmbryxSettingMetadata(null, null, "canprotocol", StringCasing.AllLower, "Protocol", 3, null, SettingCategory.CanbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(int), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    CanProtocol,
    /// <summary>
    /// Value 84; the only CAN member with a key, "can.termination", and the only one whose first
    /// boolean argument is true.
    /// </summary>
    [EmbryxSettingMetadata("config", "can.termination", "cantermination", StringCasing.AllLower, "CAN Termination", 3, null, SettingCategory.CanbusConfiguration, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), true, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    CanTermination,
    /// <summary>
    /// Value 20 starts the gateway backhaul run: Enable 20, Ip 21, Gateway 22, Subnet 23. LocalPort
    /// 24 and RemotePort 25 are declared later, after the bridge's 35 and 36. WirepasIsHeadNode
    /// names 20 as its inherit source.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.backhaulenable", "backhaulenable", StringCasing.AllLower, "Enabled", 0, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), true, true, InheritFrom.None, null, -1, null, false, null, true, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    BackhaulEnable = 20,
    /// <summary>
    /// Value 21; BridgeBackhaulGatewayIp names 21 as its inherit source, so renumbering this member
    /// leaves that reference on another member.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.backhaulip", "backhaulip", StringCasing.AllLower, "IP Address", 1, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "10.220.1.75", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    BackhaulIp,
    /// <summary>
    /// Value 22; its order argument 3 places it after BackhaulSubnet's 2, even though it is
    /// declared first.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.backhaulgateway", "backhaulgateway", StringCasing.AllLower, "Gateway", 3, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "10.220.1.1", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    BackhaulGateway,
    /// <summary>
    /// Value 23 by increment; it uses the same octet-range pattern as the other address members.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.backhaulsubnet", "backhaulsubnet", StringCasing.AllLower, "Subnet Mask", 2, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "255.255.255.0", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    BackhaulSubnet,
    /// <summary>
    /// Value 35; bridge only, keyed under "backhaul." and, unlike the gateway backhaul members, its
    /// first boolean argument is false.
    /// </summary>
    [EmbryxSettingMetadata("config", "backhaul.ipAddress", "networkgateway", StringCasing.AllLower, "Gateway", 4, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "10.220.1.1", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    NetworkGateway = 35,
    /// <summary>
    /// Value 36 by increment from 35.
    /// </summary>
    [EmbryxSettingMetadata("config", "backhaul.subnet", "networksubnet", StringCasing.AllLower, "Subnet Mask", 5, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "255.255.255.0", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    NetworkSubnet,
    /// <summary>
    /// Value 24, explicit, returning to the gateway run after 36; BridgeBackhaulGatewayPort names
    /// 24 as its inherit source.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.backhaullocalport", "backhaullocalport", StringCasing.AllLower, "Local Port", 4, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, null, "49152", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    BackhaulLocalPort = 24,
    /// <summary>
    /// Value 25 by increment; BridgeBackhaulPort names 25 as its inherit source.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.backhaulremoteport", "backhaulremoteport", StringCasing.AllLower, "Remote Port", 5, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), true, true, InheritFrom.None, null, -1, null, false, null, "49153", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    BackhaulRemotePort,
    /// <summary>
    /// Value 26. InheritFrom.Parent is paired with this enum type and 25, which is
    /// BackhaulRemotePort, a gateway member. Its value type is null and both boolean arguments are
    /// false, the same shape as the other Parent members.
    /// </summary>
    [EmbryxSettingMetadata("config", "backhaul.backhaulPort", "backhaulport", StringCasing.AllLower, "Port", 1, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, null, false, false, InheritFrom.Parent, typeof(EmbryxNetworkDeviceSetting), 25, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType: DeviceType.Bridge)]
    BridgeBackhaulPort = 26,
    /// <summary>
    /// Value 27; its inherit source 42 is WirepasNodeAddress, the obsolete gateway member, so
    /// removing or renumbering that member changes what this one refers to.
    /// </summary>
    [EmbryxSettingMetadata("config", "backhaul.gatewayID", "gatewayid", StringCasing.AllLower, "Gateway ID", 1, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, null, false, false, InheritFrom.Parent, typeof(EmbryxNetworkDeviceSetting), 42, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType: DeviceType.Bridge)]
    BridgeBackhaulGatewayId = 27,
    /// <summary>
    /// Value 28; its inherit source 21 is BackhaulIp.
    /// </summary>
    [EmbryxSettingMetadata("config", "backhaul.gatewayIP", "gatewayip", StringCasing.AllLower, "Gateway IP", 1, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, null, false, false, InheritFrom.Parent, typeof(EmbryxNetworkDeviceSetting), 21, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType: DeviceType.Bridge)]
    BridgeBackhaulGatewayIp = 28,
    /// <summary>
    /// Value 29; its inherit source 24 is BackhaulLocalPort, not BackhaulRemotePort at 25, which
    /// BridgeBackhaulPort uses.
    /// </summary>
    [EmbryxSettingMetadata("config", "backhaul.gatewayPort", "gatewayport", StringCasing.AllLower, "Gateway Port", 1, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, null, false, false, InheritFrom.Parent, typeof(EmbryxNetworkDeviceSetting), 24, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType: DeviceType.Bridge)]
    BridgeBackhaulGatewayPort = 29,
    /// <summary>
    /// Value 30, closing the bridge backhaul run 26 to 30; it shares the third string
    /// "backhaulenable" and the display name "Enabled" with the gateway's BackhaulEnable, but
    /// differs in device type and key.
    /// </summary>
    [EmbryxSettingMetadata("config", "backhaul.backhaulEnable", "backhaulenable", StringCasing.AllLower, "Enabled", 0, null, SettingCategory.BackhaulNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), false, true, InheritFrom.None, null, -1, null, false, null, true, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    BridgeBackhaulEnable,
    /// <summary>
    /// Value 40 starts the mesh run: WirepasEnable 40, WirepasNetworkAddress 41, WirepasNodeAddress
    /// 42, EthernetBridgeId 43, WirepasIsHeadNode 44, BridgeWirepasNetworkAddress 45.
    /// </summary>
    [EmbryxSettingMetadata("config", "wirepas.enable", "wirepasenable", StringCasing.AllLower, "Enabled", 0, null, SettingCategory.GenesisNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    WirepasEnable = 40,
    /// <summary>
    /// Value 41; gateway only with null first and second strings; BridgeWirepasNetworkAddress names
    /// 41 as its inherit source.
    /// </summary>
    [EmbryxSettingMetadata(null, null, "wirepasnetworkaddress", StringCasing.AllLower, "Mesh Network Address", 1, null, SettingCategory.GenesisNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, null, "777", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    WirepasNetworkAddress,
    /// <summary>
    /// Value 42; marked Obsolete, yet BridgeBackhaulGatewayId still lists 42 as its inherit source.
    /// The bare number in that reference draws no Obsolete warning.
    /// </summary>
    [EmbryxSettingMetadata(null, null, "wirepasnodeaddress", StringCasing.AllLower, "Mesh Node Address", 2, null, SettingCategory.GenesisNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, null, "1193046", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    [Obsolete("This setting is deprecated")]
    WirepasNodeAddress,
    /// <summary>
    /// Value 43; bridge only, with the string "0" as its value argument.
    /// </summary>
    [EmbryxSettingMetadata(null, null, "ethbridgeid", StringCasing.AllLower, "Ethernet Bridge ID", 3, null, SettingCategory.GenesisNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, "0", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    EthernetBridgeId,
    /// <summary>
    /// Value 44. InheritFrom.SelfInverse is paired with this enum type and 20, which is the
    /// gateway's BackhaulEnable, not BridgeBackhaulEnable at 30. Unlike the Parent members, it
    /// keeps its own YesNo type.
    /// </summary>
    [EmbryxSettingMetadata("config", "wirepas.isHeadnode", "wirepasisheadnode", StringCasing.AllLower, "Wirepas Is Head Node", 1, null, SettingCategory.GenesisNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), false, false, InheritFrom.SelfInverse, typeof(EmbryxNetworkDeviceSetting), 20, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    WirepasIsHeadNode,
    /// <summary>
    /// Value 45; its inherit source 41 is WirepasNetworkAddress, and its third string is the same
    /// as that member's.
    /// </summary>
    [EmbryxSettingMetadata("config", "wirepas.NetworkAddress", "wirepasnetworkaddress", StringCasing.AllLower, "Mesh Network Address", 1, null, SettingCategory.GenesisNetwork, SettingPermission.ReadWrite, SettingLevel.Advanced, null, false, false, InheritFrom.Parent, typeof(EmbryxNetworkDeviceSetting), 41, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    BridgeWirepasNetworkAddress,
    /// <summary>
    /// Value 50 starts the server run: MqttIp 50, MqttUser 51, MqttPassword 52, MqttPort 53,
    /// followed by the bridge's LongLoop at 54 by increment.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.mqtt_ip", "mqtt_ip", StringCasing.AllLower, "IP Address", 0, null, SettingCategory.GenesisServer, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, "^([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])\\.([01]?[0-9]?[0-9]|2[0-4][0-9]|25[0-5])$", "10.16.220.181", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType: DeviceType.Gateway)]
    MqttIp = 50,
    /// <summary>
    /// Value 51; CanRead, as is MqttPassword, while the IP and port members around them are
    /// ReadWrite.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.mqtt_user", "mqtt_user", StringCasing.AllLower, "User", 1, null, SettingCategory.GenesisServer, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    MqttUser,
    /// <summary>
    /// Value 52; CanRead like MqttUser, and it has no value argument.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.mqtt_pwd", "mqtt_pwd", StringCasing.AllLower, "Password", 1, null, SettingCategory.GenesisServer, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    MqttPassword,
    /// <summary>
    /// Value 53; "1883" is its value argument and it has no pattern, unlike MqttIp.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.mqtt_port", "mqtt_port", StringCasing.AllLower, "Port Number", 1, null, SettingCategory.GenesisServer, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, null, "1883", 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    MqttPort,
    /// <summary>
    /// Value 54, reached by increment from MqttPort although it is a bridge member in
    /// OperatingMode. A member inserted after MqttPort would shift it to 55. Its key sits under
    /// "485Port1" alongside the port 1 framing members.
    /// </summary>
    [EmbryxSettingMetadata("config", "485Port1.loopMode", "longloop", StringCasing.AllLower, "Long Loop", 1, null, SettingCategory.OperatingMode, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(YesNo), true, true, InheritFrom.None, null, -1, null, false, null, false, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    LongLoop,
    /// <summary>
    /// Value 70; CanRead and, like Name, compatible with AllNativeDevices.
    /// </summary>
    [EmbryxSettingMetadata("system", "firmwareVersion", null, StringCasing.AllLower, "Firmware Version", 1, null, SettingCategory.Firmware, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType: DeviceType.AllNativeDevices)]
    FirmwareVersion = 70,
    /// <summary>
    /// Value 71; the only member typed DateTimeOffset.
    /// </summary>
    [EmbryxSettingMetadata("system", "firmwareDate", null, StringCasing.AllLower, "Firmware Date", 1, null, SettingCategory.Firmware, SettingPermission.CanRead, SettingLevel.Advanced, typeof(DateTimeOffset), false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType: DeviceType.AllNativeDevices)]
    FirmwareDate,
    /// <summary>
    /// Value 72, explicit; bridge only, typed ushort, in category Other, with 1 as its value
    /// argument.
    /// </summary>
    [EmbryxSettingMetadata("config", "wirepas.NetworkChannel", "wirepasnetworkchannel", StringCasing.AllLower, "Wirepas Network Channel", 1, null, SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(ushort), false, false, InheritFrom.None, null, -1, null, false, null, 1, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Bridge)]
    WirepasNetworkChannel = 72,
    /// <summary>
    /// Value 75, so no member takes 73 or 74; the only member for DeviceType.VirtualBridge, typed
    /// bool and CanRead.
    /// </summary>
    [EmbryxSettingMetadata("", "", null, StringCasing.AllLower, "", 1, null, SettingCategory.Other, SettingPermission.CanRead, SettingLevel.Advanced, typeof(bool), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.VirtualBridge)]
    IsUiComponent = 75,
    /// <summary>
    /// Value 60, declared after 75, so declaration order and numeric order differ here; gateway
    /// only and typed bool.
    /// </summary>
    [EmbryxSettingMetadata("system", "openJoin", null, StringCasing.AllLower, "Open Joining Mode", 1, null, SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    OpenJoin = 60,
    /// <summary>
    /// Value 61 by explicit number; null first three strings, in SiteSettings, with
    /// TemperatureUnitSetting.None as its value argument.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "Temperature Unit Override", 1, null, SettingCategory.SiteSettings, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(TemperatureUnitSetting), false, true, InheritFrom.None, null, -1, null, false, null, TemperatureUnitSetting.None, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    TemperatureUnitDisplay = 61,
    /// <summary>
    /// IsDiversitySystem (90, left out of the site settings page) and Password to SmsCenter (91 to
    /// 103, given empty to every new gateway) stay in the cloud (not sent) and hidden. The site's
    /// NetworkDevicesTimezone is 104.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "Diversity System", 1, null, SettingCategory.SiteSettings, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(bool), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    IsDiversitySystem = 90,
    /// <summary>
    /// Value 91, explicit; its key is "config.password", and its number fixes the start of the
    /// implicit run that follows.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.password", null, StringCasing.AllLower, "Password", 1, null, SettingCategory.GenesisGateway, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Password = 91,
    /// <summary>
    /// Value 92; null first three strings, unlike Password with its "config.password" key.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "Confirm Password", 1, null, SettingCategory.GenesisGateway, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    ConfirmPassword,
    /// <summary>
    /// Value 93; key "config.cellphonenumber", typed string with no pattern.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.cellphonenumber", null, StringCasing.AllLower, "Cell Phone Number", 1, null, SettingCategory.GenesisGateway, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    CellPhoneNumber,
    /// <summary>
    /// Value 94; CanRead in the Firmware category like FirmwareVersion, but gateway only.
    /// </summary>
    [EmbryxSettingMetadata("system", "hardwareVersion", null, StringCasing.AllLower, "Hardware Version", 1, null, SettingCategory.Firmware, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    HardwareVersion,
    /// <summary>
    /// Value 95; CanRead in the Firmware category, gateway only.
    /// </summary>
    [EmbryxSettingMetadata("system", "pcbRevision", null, StringCasing.AllLower, "PCB Revision", 1, null, SettingCategory.Firmware, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    PcbRevision,
    /// <summary>
    /// Value 96; Id1 to Id6 take 96 to 101, keyed "config.id1" to "config.id6", all ReadWrite in
    /// category Other.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.id1", null, StringCasing.AllLower, "ID 1", 1, null, SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Id1,
    /// <summary>
    /// Value 97, key "config.id2".
    /// </summary>
    [EmbryxSettingMetadata("system", "config.id2", null, StringCasing.AllLower, "ID 2", 1, null, SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Id2,
    /// <summary>
    /// Value 98, key "config.id3".
    /// </summary>
    [EmbryxSettingMetadata("system", "config.id3", null, StringCasing.AllLower, "ID 3", 1, null, SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Id3,
    /// <summary>
    /// Value 99, key "config.id4".
    /// </summary>
    [EmbryxSettingMetadata("system", "config.id4", null, StringCasing.AllLower, "ID 4", 1, null, SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Id4,
    /// <summary>
    /// Value 100, key "config.id5".
    /// </summary>
    [EmbryxSettingMetadata("system", "config.id5", null, StringCasing.AllLower, "ID 5", 1, null, SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Id5,
    /// <summary>
    /// Value 101, key "config.id6".
    /// </summary>
    [EmbryxSettingMetadata("system", "config.id6", null, StringCasing.AllLower, "ID 6", 1, null, SettingCategory.Other, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    Id6,
    /// <summary>
    /// Value 102; CanRead in GenesisNetwork, unlike the ReadWrite Id members before it.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.smartmeshmacaddress", null, StringCasing.AllLower, "SmartMesh MAC Address", 1, null, SettingCategory.GenesisNetwork, SettingPermission.CanRead, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    SmartMeshMacAddress,
    /// <summary>
    /// Value 103; key "config.smscenter", in the GenesisGateway category with Password.
    /// </summary>
    [EmbryxSettingMetadata("system", "config.smscenter", null, StringCasing.AllLower, "SMS Center", 1, null, SettingCategory.GenesisGateway, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, false, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    SmsCenter,
    /// <summary>
    /// Value 104, the last member; null first three strings in SiteSettings, like
    /// TemperatureUnitDisplay, and the byte base type allows numbers up to 255.
    /// </summary>
    [EmbryxSettingMetadata(null, null, null, StringCasing.AllLower, "Network Devices Timezone", 1, null, SettingCategory.SiteSettings, SettingPermission.ReadWrite, SettingLevel.Advanced, typeof(string), false, true, InheritFrom.None, null, -1, null, false, null, null, 0, Unit.Empty, 0, 0, null)]
    [DeviceCompatibility(deviceType:DeviceType.Gateway)]
    NetworkDevicesTimezone,
}
