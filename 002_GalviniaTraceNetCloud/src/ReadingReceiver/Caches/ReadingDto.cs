/*
 * Immutable carrier for one reading. It holds both the numeric identifiers written to
 * ReadingHistory and the device, text type and server unit merged into LiveReading. It is declared
 * as a record with an explicit constructor and a matching Deconstruct, giving record value
 * equality and positional deconstruction over init-only properties.
 */
using System;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Caches;
public record ReadingDto
{
    /// <summary>
    /// Arguments are stored without checks, so ReadingType and ServerUnit may be null.
    /// </summary>
    public ReadingDto(Guid DeviceId, long ExternalIdNumber, byte ReadingTypeNum, string ReadingType,
        byte DeviceIndex, DateTimeOffset OccurredAt, double ReadingValue, string ServerUnit, byte Unit)
    {
        this.DeviceId = DeviceId;
        this.ExternalIdNumber = ExternalIdNumber;
        this.ReadingTypeNum = ReadingTypeNum;
        this.ReadingType = ReadingType;
        this.DeviceIndex = DeviceIndex;
        this.OccurredAt = OccurredAt;
        this.ReadingValue = ReadingValue;
        this.ServerUnit = ServerUnit;
        this.Unit = Unit;
    }

    public Guid DeviceId { get; init; }
    public long ExternalIdNumber { get; init; }
    public byte ReadingTypeNum { get; init; }
    public string ReadingType { get; init; }
    public byte DeviceIndex { get; init; }
    public DateTimeOffset OccurredAt { get; init; }
    public double ReadingValue { get; init; }
    public string ServerUnit { get; init; }
    public byte Unit { get; init; }

    /// <summary>
    /// Returns the nine values in constructor order, so a reading can be unpacked into a tuple of
    /// variables.
    /// </summary>
    public void Deconstruct(out Guid DeviceId, out long ExternalIdNumber, out byte ReadingTypeNum, out string ReadingType,
        out byte DeviceIndex, out DateTimeOffset OccurredAt, out double ReadingValue, out string ServerUnit, out byte Unit)
    {
        DeviceId = this.DeviceId;
        ExternalIdNumber = this.ExternalIdNumber;
        ReadingTypeNum = this.ReadingTypeNum;
        ReadingType = this.ReadingType;
        DeviceIndex = this.DeviceIndex;
        OccurredAt = this.OccurredAt;
        ReadingValue = this.ReadingValue;
        ServerUnit = this.ServerUnit;
        Unit = this.Unit;
    }
}
