/*
 * Starts the saga that replaces a T2000 card. The handler hands the whole command to the saga
 * orchestrator's Begin and does nothing else, so any further steps are left to the orchestrator.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.Sagas;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class ReplaceT2000CardCommandHandler : TransactedCommandHandlerBase<ReplaceT2000CardCommand>
{
    private readonly ISagaOrchestrator<ReplaceT2000CardCommand> _sagaOrchestrator;


    public ReplaceT2000CardCommandHandler(ISagaOrchestrator<ReplaceT2000CardCommand> sagaOrchestrator, ITransactedCommandHandlerDependencies baseDependencies)
     : base(baseDependencies)
    {
        _sagaOrchestrator = sagaOrchestrator;
    }

    protected override void HandleInternal(ReplaceT2000CardCommand command)
    {
        _sagaOrchestrator.Begin(command);
    }
}
