/*
 * Reports whether the sensor with the given external id is available, as a read-only id and flag
 * pair.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;

public class UpdateSensorAvailabilityCommand : ICommand
{
    public UpdateSensorAvailabilityCommand(string externalId, bool isAvailable)
    {
        ExternalId = externalId;
        IsAvailable = isAvailable;
    }

    public string ExternalId { get; }
    public bool IsAvailable { get; }
}
