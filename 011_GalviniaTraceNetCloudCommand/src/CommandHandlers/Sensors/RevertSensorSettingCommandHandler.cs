/*
 * Reverts one sensor setting by forwarding the device id, setting type, value and unit from the
 * command to the revert service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors;

public class RevertSensorSettingCommandHandler : TransactedCommandHandlerBase<RevertSensorSettingCommand>
{
    private readonly IRevertSensorSettingService _revertSensorSettingService;

    public RevertSensorSettingCommandHandler(IRevertSensorSettingService revertSensorSettingService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _revertSensorSettingService = revertSensorSettingService;
    }

    protected override void HandleInternal(RevertSensorSettingCommand command)
    {
        // Value stays an untyped object all the way through; this handler neither converts it nor
        // checks it against Unit.
        _revertSensorSettingService.RevertSetting(command.DeviceId, command.SettingType, command.Value, command.Unit);
    }
}
