/*
 * Deletes one circuit by handing the command's CircuitId to the delete service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class DeleteCircuitCommandHandler : TransactedCommandHandlerBase<DeleteCircuitCommand>
{
    private readonly IDeleteCircuitService _deleteCircuitService;

    public DeleteCircuitCommandHandler(
        IDeleteCircuitService deleteCircuitService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _deleteCircuitService = deleteCircuitService;
    }

    protected override void HandleInternal(DeleteCircuitCommand command)
    {
        // CircuitId is the only field used. Any effect on related data is left to DeleteCircuit.
        _deleteCircuitService.DeleteCircuit(command.CircuitId);
    }
}
