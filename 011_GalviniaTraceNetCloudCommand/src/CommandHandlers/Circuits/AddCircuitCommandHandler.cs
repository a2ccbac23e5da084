/*
 * Turns an AddCircuitCommand into one call to the circuit-creation service. HandleInternal, the
 * base class's override point, copies the command's fields into CreateCircuit in parameter order.
 * The shared dependencies are only handed on to the base, and the service is the only state this
 * handler keeps.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class AddCircuitCommandHandler : TransactedCommandHandlerBase<AddCircuitCommand>
{
    private readonly ICreateCircuitService _createCircuitService;

    public AddCircuitCommandHandler(
        ICreateCircuitService createCircuitService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _createCircuitService = createCircuitService;
    }

    protected override void HandleInternal(AddCircuitCommand command)
    {
        // The fifth argument is a literal null, not a command field, so that parameter is never
        // set from this command. The other arguments are positional, so their order must match
        // CreateCircuit's signature.
        _createCircuitService.CreateCircuit(
            command.ControllerId,
            command.CircuitId,
            command.CircuitChannel,
            command.CircuitNumber,
            null,
            command.CircuitType,
            command.CircuitName,
            command.ProcessTagName,
            command.CreateRtd);
    }
}
