/*
 * Reverts one circuit setting by forwarding the setting type, value, unit and device index to the
 * revert service. The circuit is named by its Guid.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class RevertCircuitSettingCommandHandler : TransactedCommandHandlerBase<RevertCircuitSettingCommand>
{
    private readonly IRevertCircuitSettingService _revertCircuitSettingService;

    public RevertCircuitSettingCommandHandler(
        IRevertCircuitSettingService revertCircuitSettingService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _revertCircuitSettingService = revertCircuitSettingService;
    }

    protected override void HandleInternal(RevertCircuitSettingCommand command)
    {
        // All five fields go positionally. Value and Unit are passed as the command holds them and
        // are not converted to another unit here.
        _revertCircuitSettingService.RevertSetting(
            command.CircuitId,
            command.SettingType,
            command.Value,
            command.Unit,
            command.DeviceIndex);
    }
}
