/*
 * Forwards a process tag change for one circuit to the process-tag service. ChangeProcessTag is
 * the only call, and it receives the command's circuit id and new tag.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class ChangeCircuitProcessTagCommandHandler : TransactedCommandHandlerBase<ChangeCircuitProcessTagCommand>
{
    private readonly IChangeCircuitProcessTagService _changeCircuitProcessTagService;

    public ChangeCircuitProcessTagCommandHandler(
        IChangeCircuitProcessTagService changeCircuitProcessTagService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _changeCircuitProcessTagService = changeCircuitProcessTagService;
    }

    protected override void HandleInternal(ChangeCircuitProcessTagCommand command)
    {
        // The tag is passed exactly as the command holds it. No trimming or null check happens in
        // this handler.
        _changeCircuitProcessTagService.ChangeProcessTag(command.CircuitId, command.ProcessTag);
    }
}
