/*
 * Passes a power-state change for one circuit to the power-state service. The command's CircuitId
 * and Setting are forwarded as they are, in one call.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class ChangeCircuitPowerStateCommandHandler : TransactedCommandHandlerBase<ChangeCircuitPowerStateCommand>
{
    private readonly IChangeCircuitPowerStateService _changeCircuitPowerStateService;

    public ChangeCircuitPowerStateCommandHandler(
        IChangeCircuitPowerStateService changeCircuitPowerStateService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _changeCircuitPowerStateService = changeCircuitPowerStateService;
    }

    protected override void HandleInternal(ChangeCircuitPowerStateCommand command)
    {
        // No checks happen here. An invalid circuit id or setting reaches RequestPowerStateChange
        // as is, and any rejection must come from that service.
        _changeCircuitPowerStateService.RequestPowerStateChange(command.CircuitId, command.Setting);
    }
}
