/*
 * Attribute naming the DeviceType flags a member supports, which EnumExtensions.SupportsDevice
 * tests with HasFlag.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

public class DeviceCompatibilityAttribute : Attribute
{
    public DeviceType Devices { get; }

    public DeviceCompatibilityAttribute(DeviceType deviceType = DeviceType.None)
    {
        Devices = deviceType;
    }
}
