/*
 * Request to create a sensor from an external id the caller already knows, together with the Guid
 * and name to give the new sensor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;

public class AddNewSensorCommand : ICommand
{
    public AddNewSensorCommand(Guid sensorId, string sensorName, string externalId)
    {
        SensorId = sensorId;
        SensorName = sensorName;
        ExternalId = externalId;
    }

    public Guid SensorId { get; }
    public string SensorName { get; }
    public string ExternalId { get; }
}
