/*
 * Changes a sensor's registration status, addressing the sensor either by external id or by Guid.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;

public class UpdateSensorRegistrationStatusCommand : ICommand
{
    public UpdateSensorRegistrationStatusCommand(string externalId, DeviceRegistrationStatus newStatus)
    {
        ExternalId = externalId;
        NewStatus = newStatus;
    }

    /// <summary>
    /// Each constructor sets only its own key and leaves the other null; the handler tests SensorId
    /// first.
    /// </summary>
    public UpdateSensorRegistrationStatusCommand(Guid sensorId, DeviceRegistrationStatus newStatus)
    {
        SensorId = sensorId;
        NewStatus = newStatus;
    }

    public string? ExternalId { get; }
    public Guid? SensorId { get; }
    public DeviceRegistrationStatus NewStatus { get; }
}
