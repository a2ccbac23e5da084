/*
 * Domain entity for one measured reading from a device, keeping the value in its server unit
 * together with a copy converted to the display unit. CreateNew is the path that also raises a
 * ReadingReceivedEvent. That event carries the device id, which the reading itself does not store.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Events.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Helper;

namespace Galvinia.TraceNetCloud.Domain.Entities.Readings;

public class Reading : DomainEntityBase
{
    public Reading(
        string externalId,
        EmbryxReadingType type,
        double value,
        Unit serverUnit,
        Unit displayUnit,
        DateTimeOffset occurredAt,
        byte deviceIndex)
    {
        ExternalId = externalId;
        Type = type;
        Value = value;
        ServerUnit = serverUnit;
        // The display value is computed once here, with the delta flag false, so the reading is
        // converted as an absolute value rather than as a difference.
        DisplayValue = UnitConverter.Convert(value, serverUnit, displayUnit, false);
        DisplayUnit = displayUnit;
        OccurredAt = occurredAt;
        DeviceIndex = deviceIndex;
    }

    public string ExternalId { get; }

    public EmbryxReadingType Type { get; }

    public double Value { get; }
    public Unit ServerUnit { get; }
    public double DisplayValue { get; }
    public Unit DisplayUnit { get; }
    public DateTimeOffset OccurredAt { get; }
    public byte DeviceIndex { get; }
    
    /// <summary>
    /// value and occurredAt are in parameters, passed as read-only references. Calling the
    /// constructor directly raises no event.
    /// </summary>
    public static Reading CreateNew(
        string externalId,
        Guid deviceId,
        EmbryxReadingType readingType,
        in double value,
        Unit serverUnit,
        Unit displayUnit,
        in DateTimeOffset occurredAt,
        byte deviceIndex)
    {

        var newReading = new Reading(externalId, readingType, value, serverUnit, displayUnit, occurredAt, deviceIndex);
        newReading.RaiseEvent(new ReadingReceivedEvent(deviceId, newReading));

        return newReading;
    }
}
