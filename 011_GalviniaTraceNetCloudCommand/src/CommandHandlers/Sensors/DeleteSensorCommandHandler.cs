/*
 * Deletes a sensor by handing the command's SensorId to the delete service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors;

public class DeleteSensorCommandHandler : TransactedCommandHandlerBase<DeleteSensorCommand>
{
    private readonly IDeleteSensorService _deleteSensorService;

    public DeleteSensorCommandHandler(IDeleteSensorService deleteSensorService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _deleteSensorService = deleteSensorService;
    }

    /// <summary>
    /// No lookup or check comes before the call, so an unknown SensorId is dealt with, if at all,
    /// inside DeleteSensor.
    /// </summary>
    protected override void HandleInternal(DeleteSensorCommand command)
    {
        _deleteSensorService.DeleteSensor(command.SensorId);
    }
}
