/*
 * Updates a sensor's registration status, choosing between the service's Guid overload and its
 * external-id overload according to which key the command carries.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors;

public class UpdateSensorRegistrationStatusCommandHandler : TransactedCommandHandlerBase<UpdateSensorRegistrationStatusCommand>
{
    private readonly IUpdateSensorRegistrationStatusService _updateSensorRegistrationStatusService;

    public UpdateSensorRegistrationStatusCommandHandler(IUpdateSensorRegistrationStatusService updateSensorRegistrationStatusService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _updateSensorRegistrationStatusService = updateSensorRegistrationStatusService;
    }

    protected override void HandleInternal(UpdateSensorRegistrationStatusCommand command)
    {
        // A command built from a Guid has SensorId set and takes this branch; one built from a
        // string falls through to the external-id call.
        if (command.SensorId.HasValue)
        {
            _updateSensorRegistrationStatusService.UpdateSensor(command.SensorId.Value, command.NewStatus);
        }
        else
        {
            // The null-forgiving operator only silences the compiler, so a null ExternalId is
            // passed on unchanged.
            _updateSensorRegistrationStatusService.UpdateSensor(command.ExternalId!, command.NewStatus);
        }
    }
}
