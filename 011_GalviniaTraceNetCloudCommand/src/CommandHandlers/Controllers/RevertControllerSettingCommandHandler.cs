/*
 * Reverts one controller setting by forwarding the command's device id, setting type, value and
 * unit to the revert service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class RevertControllerSettingCommandHandler : TransactedCommandHandlerBase<RevertControllerSettingCommand>
{
    private readonly IRevertControllerSettingService _revertControllerSettingService;

    public RevertControllerSettingCommandHandler(IRevertControllerSettingService revertControllerSettingService,
        ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _revertControllerSettingService = revertControllerSettingService;
    }

    protected override void HandleInternal(RevertControllerSettingCommand command)
    {
        // The ! on Value only silences the nullable warning; a null value still reaches the
        // service unchanged.
        _revertControllerSettingService.RevertSetting(
            command.DeviceId, command.SettingType,
            command.Value!, command.Unit);
    }
}
