/*
 * Carries only the Guid of the sensor to delete, fixed at construction.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;

public class DeleteSensorCommand : ICommand
{
    public DeleteSensorCommand(Guid sensorId)
    {
        SensorId = sensorId;
    }

    public Guid SensorId { get; }
}
