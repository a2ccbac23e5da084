/*
 * Removes an existing mapping between a device and a sensor. Only the two Guids from the command
 * record go to the removal service. As with the create handler, the log helper is stored from the
 * shared dependencies, and the base class supplies the surrounding command handling.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.OtherDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.OtherDevices
{
    public class RemoveExistingDeviceSensorMappingCommandHandler : TransactedCommandHandlerBase<RemoveExistingDeviceSensorMappingCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly IRemoveDeviceSensorMappingService _removeDeviceSensorMappingService;
        
        public RemoveExistingDeviceSensorMappingCommandHandler(
            IRemoveDeviceSensorMappingService removeDeviceSensorMappingService,
            ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
        {
            _removeDeviceSensorMappingService = removeDeviceSensorMappingService;
            _logHelper = dependencies.LogHelper;
        }

        protected override void HandleInternal(RemoveExistingDeviceSensorMappingCommand command)
        {
            // No index is passed, so the service identifies the mapping from the device and sensor
            // pair alone.
            _removeDeviceSensorMappingService.RemoveExistingDeviceSensorMapping(command.DeviceId, command.SensorId);
        }
    }
}
