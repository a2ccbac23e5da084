/*
 * Immutable carrier of an external id and the completion date to record for it, consumed by
 * UpdateFirmwareProgressCompletionCommandHandler.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;

public class UpdateFirmwareCompletionDateCommand : ICommand
{
    public UpdateFirmwareCompletionDateCommand(string externalId, DateTimeOffset completionDate)
    {
        ExternalId = externalId;
        CompletionDate = completionDate;
    }

    public string ExternalId { get; }

    public DateTimeOffset CompletionDate { get; }
}
