/*
 * Creates a mapping from a device to a sensor at a given sensor index. The three values from the
 * command go unchanged to the mapping service's AddMapping. The log helper is stored from the base
 * dependencies, as in the note handlers, and the base class built from those dependencies supplies
 * the surrounding command handling.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.OtherDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.OtherDevices
{
    public class CreateDeviceSensorMappingCommandHandler: TransactedCommandHandlerBase<CreateDeviceSensorMappingCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly ICreateDeviceSensorMappingService _createDeviceSensorMappingService;

        public CreateDeviceSensorMappingCommandHandler(
            ICreateDeviceSensorMappingService dtmMappingService, 
                                                       ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
        {
            _logHelper = baseDependencies.LogHelper;
            _createDeviceSensorMappingService = dtmMappingService;
        }

        protected override void HandleInternal(CreateDeviceSensorMappingCommand command)
        {
            // The arguments go in the order device, sensor, index, taken unchanged from the
            // command record.
            _createDeviceSensorMappingService.AddMapping(command.DeviceId, command.SensorId, command.SensorIndex);
        }
    }
}
