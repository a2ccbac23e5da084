/*
 * Creates a sensor whose external id is already known, passing the command's SensorId, SensorName
 * and ExternalId to the sensor creation service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors;

public class AddNewSensorCommandHandler : TransactedCommandHandlerBase<AddNewSensorCommand>
{
    private readonly ICreateSensorService _addSettingService;

    public AddNewSensorCommandHandler(ICreateSensorService addSettingService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _addSettingService = addSettingService;
    }

    protected override void HandleInternal(AddNewSensorCommand command)
    {
        // Unlike AddSensorCommandHandler, this handler needs no circuit lookup, because the
        // external id arrives ready-made.
        _addSettingService.CreateSensorFromExternalId(command.SensorId, command.SensorName, command.ExternalId);
    }
}
