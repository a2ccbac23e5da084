/*
 * Byte codes for a circuit's control status, each with a short name and a longer description in
 * EmbryxEnumValueMetadata, plus the device types it applies to. Although written in binary, the
 * values count up from 0 to 12 as whole codes, not combinable flags: LoadSheddingActive is 3, not
 * DigitalInputForcedOff together with SelfTestInProgress.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings.Values;

public enum ControlStatusReading : byte
{
	/// <summary>
	/// HTC | HTC3 combines two device types with bitwise OR, and every code from 0 to 12 is tagged
	/// with that same pair.
	/// </summary>
	[EmbryxEnumValueMetadata("Normal Control", "Normal Temperature control")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	NormalControl = 0b_00000000,
	[EmbryxEnumValueMetadata("Digital Input Forced Off", "Digital Input Force Off")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	DigitalInputForcedOff = 0b_00000001,
	[EmbryxEnumValueMetadata("Self Test In Progress", "Self Test in Ppogress")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	SelfTestInProgress = 0b_00000010,
	[EmbryxEnumValueMetadata("Load Shedding Active", "Load Shedding active")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	LoadSheddingActive = 0b_00000011,
	[EmbryxEnumValueMetadata("Load Shedding Fail Safe", "Load Shedding in fail safe")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	LoadSheddingFailSafe = 0b_00000100,
	[EmbryxEnumValueMetadata("Digital Input Forced On", "Digital Input Forced On")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	DigitalInputForcedOn = 0b_00000101,
	[EmbryxEnumValueMetadata("High Temperature Trip", "High Temperature Trip")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	HighTemperatureTrip = 0b_00000110,
	[EmbryxEnumValueMetadata("Contactor No Toggle", "Contactor No Toggle")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	ContactorNoToggle = 0b_00000111,
	[EmbryxEnumValueMetadata("High Current Trip", "High Current Trip")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	HighCurrentTrip = 0b_00001000,
	[EmbryxEnumValueMetadata("Ground Current Trip", "Ground Current Trip")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	GroundCurrentTrip = 0b_00001001,
	/// <summary>
	/// ConfigurationReset is shown under the label Configuration Lost.
	/// </summary>
	[EmbryxEnumValueMetadata("Configuration Lost", "Configuration Lost")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	ConfigurationReset = 0b_00001010,
	[EmbryxEnumValueMetadata("Startup Delay", "Startup Delay")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	StartupDelay = 0b_00001011,
	[EmbryxEnumValueMetadata("Priority Force Off", "Priority Force Off")]
	[DeviceCompatibility(DeviceType.HTC | DeviceType.HTC3)]
	PriorityForcedOff = 0b_00001100,
	/// <summary>
	/// Invalid takes 255, with every bit of the byte set, far from the real codes, and is tied to
	/// DeviceType.None instead of any device.
	/// </summary>
	[EmbryxEnumValueMetadata("INVALID", "INVALID")]
	[DeviceCompatibility(DeviceType.None)]
	Invalid = 0b_11111111
}
