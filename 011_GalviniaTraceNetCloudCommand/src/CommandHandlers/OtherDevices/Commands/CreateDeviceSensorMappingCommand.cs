/*
 * Positional record asking to map a sensor to a device at the given sensor index.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.OtherDevices.Commands;

public record CreateDeviceSensorMappingCommand(Guid DeviceId, Guid SensorId, int SensorIndex) : ICommand;
