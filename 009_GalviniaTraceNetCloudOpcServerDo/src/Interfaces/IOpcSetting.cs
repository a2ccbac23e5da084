/*
 * Read-only view of one setting as an OPC tag, carrying its value and units as text.
 */
using System;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces
{
    public interface IOpcSetting
    {
        Guid DeviceId { get; }
        ushort SettingTypeId { get; }
        byte DeviceIndex { get; }
        string TagName { get; }
        string Value { get; }
        string Units { get; }
        string Timestamp { get; }
    }
}
