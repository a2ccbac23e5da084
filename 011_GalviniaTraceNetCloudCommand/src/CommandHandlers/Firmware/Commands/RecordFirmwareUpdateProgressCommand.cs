/*
 * Immutable snapshot of one firmware update progress report for the item with the given external
 * id. It holds the version, a short progress value, the new status from EmbryxEnums and the time
 * of the update.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;

public class RecordFirmwareUpdateProgressCommand : ICommand
{
    public RecordFirmwareUpdateProgressCommand(
        string externalId, string version, short progress, EmbryxEnums.FirmwareUpdateStatus newStatus, DateTimeOffset updateTimestamp)
    {
        ExternalId = externalId;
        Version = version;
        Progress = progress;
        NewStatus = newStatus;
        UpdateTimestamp = updateTimestamp;
    }

    public string ExternalId { get; }

    public string Version { get; }

    public short Progress { get; }

    public EmbryxEnums.FirmwareUpdateStatus NewStatus { get; }

    /// <summary>
    /// DateTimeOffset keeps the reporter's UTC offset together with the time.
    /// </summary>
    public DateTimeOffset UpdateTimestamp { get; }
}
