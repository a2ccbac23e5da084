/*
 * Positional record asking to remove the mapping between a device and a sensor; unlike creation,
 * it carries no index.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.OtherDevices.Commands;

public record RemoveExistingDeviceSensorMappingCommand(Guid DeviceId, Guid SensorId) : ICommand;
