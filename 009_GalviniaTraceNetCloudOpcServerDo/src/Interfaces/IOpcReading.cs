/*
 * Read-only view of one reading as an OPC tag with name, value, units and timestamp text.
 */
using System;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces
{
    public interface IOpcReading
    {
        Guid DeviceId { get; }
        byte ReadingTypeId { get; }
        byte DeviceIndex { get; }
        string TagName { get; }
        double Value { get; }
        string Units { get; }
        string Timestamp { get; }
    }
}
