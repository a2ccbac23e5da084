/*
 * Read-only view of one alarm with the identifiers, naming, category, condition, state and
 * acknowledgement fields an OPC alarm record uses. AlarmStateUpdatedEvent implements it by
 * deriving each member from its stored state.
 */
using System;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces
{
    public interface IOpcAlarmEvent
    {
        Guid DeviceId { get; }
        byte AlarmTypeId { get; }
        byte DeviceIndex { get; }
        string FullyQualifiedAlarmName { get; }
        string Area { get; }
        string Source { get; }
        int CategoryId { get; }
        string CategoryName { get; }
        string Message { get; }
        short Severity { get; }
        string Condition { get; }
        string SubCondition { get; }
        string Quality { get; }
        bool Enabled { get; }
        bool Active { get; }
        bool Acknowledged { get; }
        string EventTimestamp { get; }
        string AckedBy { get; }
        string AckTimestamp { get; }
        string AckComment { get; }
    }
}
