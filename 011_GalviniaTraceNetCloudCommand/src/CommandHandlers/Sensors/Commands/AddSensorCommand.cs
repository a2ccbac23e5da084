/*
 * Request to create a sensor beneath a circuit. Instead of an external id, it carries the
 * CircuitId and a SensorIndex that the handler uses to derive one.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;

public class AddSensorCommand : ICommand
{
    public AddSensorCommand(Guid sensorId, Guid circuitId, string sensorName, int sensorIndex)
    {
        SensorId = sensorId;
        CircuitId = circuitId;
        SensorName = sensorName;
        SensorIndex = sensorIndex;
    }

    public Guid SensorId { get; }
    public Guid CircuitId { get; }
    public string SensorName { get; }
    
    public int SensorIndex { get; }
}
