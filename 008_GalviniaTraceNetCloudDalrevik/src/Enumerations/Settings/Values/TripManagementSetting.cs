/*
 * Lists the trip management modes as byte values, each tagged with display text and the device
 * types it applies to.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

public enum TripManagementSetting : byte
{
    /// <summary>
    /// The third metadata argument here is an integer equal to the member's own value, where the
    /// other setting enums pass a string.
    /// </summary>
    [EmbryxEnumValueMetadata("All Off", "All Off", 0)]
    [DeviceCompatibility(DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM18)] AllOff = 0,
    [EmbryxEnumValueMetadata("All On", "All On", 1)]
    [DeviceCompatibility(DeviceType.TC1818 | DeviceType.TC1818_SR | DeviceType.TCM18)] AllOn = 1,
    /// <summary>
    /// PerCircuit is the only mode whose compatibility names the GenesisDuo types.
    /// </summary>
    [EmbryxEnumValueMetadata("Per Circuit", "Per Circuit", 2)]
    [DeviceCompatibility(DeviceType.GenesisDuo | DeviceType.GenesisDuoWithLimiter)] PerCircuit = 2,
    [EmbryxEnumValueMetadata("Trip On High", "Trip On High", 3)]
    [DeviceCompatibility(DeviceType.TC1818 | DeviceType.TC1818_SR)] TripOnHigh = 3,
    [EmbryxEnumValueMetadata("One Hour Min Based", "One Hour Min Based", 4)]
    [DeviceCompatibility(DeviceType.TC1818 | DeviceType.TC1818_SR)] OneHourMinBased = 4,
    /// <summary>
    /// LatchOff is marked with DeviceType.None only.
    /// </summary>
    [EmbryxEnumValueMetadata("Latch Off", "Latch Off", 5)]
    [DeviceCompatibility(DeviceType.None)] LatchOff = 5,
}
