/*
 * Holds a serial number and memory slot with an optional circuit id and number.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

public record SerialNumberMapping
{
    public Guid? CircuitId { get; set; }

    public int? CircuitNumber { get; set; }

    public string? SerialNumber { get; set; }

    public byte MemorySlot { get; set; }
}
