/*
 * Updates a sensor's availability flag by passing the command's ExternalId and IsAvailable to the
 * availability service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors;

public class UpdateSensorAvailabilityCommandHandler : TransactedCommandHandlerBase<UpdateSensorAvailabilityCommand>
{
    private readonly IUpdateSensorAvailabilityService _updateSensorAvailabilityService;

    public UpdateSensorAvailabilityCommandHandler(IUpdateSensorAvailabilityService updateSensorAvailabilityService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _updateSensorAvailabilityService = updateSensorAvailabilityService;
    }

    /// <summary>
    /// The sensor is identified by external id only. Both true and false go through the same call,
    /// with no branching in this handler.
    /// </summary>
    protected override void HandleInternal(UpdateSensorAvailabilityCommand command)
    {
        _updateSensorAvailabilityService.UpdateSensorAvailability(command.ExternalId, command.IsAvailable);
    }
}
