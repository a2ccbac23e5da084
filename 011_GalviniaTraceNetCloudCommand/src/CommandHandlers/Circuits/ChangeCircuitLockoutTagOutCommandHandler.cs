/*
 * Passes a lockout/tag-out change for one circuit to the lockout service. The command's circuit id
 * and setting go through unchanged, in one call from HandleInternal.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class ChangeCircuitLockoutTagOutCommandHandler : TransactedCommandHandlerBase<ChangeCircuitLockoutTagOutCommand>
{
    private readonly IChangeCircuitLockoutTagOutService _changeCircuitLockoutTagOutService;

    public ChangeCircuitLockoutTagOutCommandHandler(
        IChangeCircuitLockoutTagOutService changeCircuitLockoutTagOutService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _changeCircuitLockoutTagOutService = changeCircuitLockoutTagOutService;
    }

    protected override void HandleInternal(ChangeCircuitLockoutTagOutCommand command)
    {
        // The handler adds no validation of its own. Whatever checks apply to the setting happen
        // inside RequestLockoutTagOutChange.
        _changeCircuitLockoutTagOutService.RequestLockoutTagOutChange(command.CircuitId, command.Setting);
    }
}
