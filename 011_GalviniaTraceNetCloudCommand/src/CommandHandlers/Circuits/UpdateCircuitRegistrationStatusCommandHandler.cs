/*
 * Sets a circuit's registration status. The circuit is addressed by Guid when the command has one,
 * otherwise by external id. NewStatus goes to whichever UpdateCircuit overload is picked.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class UpdateCircuitRegistrationStatusCommandHandler : TransactedCommandHandlerBase<UpdateCircuitRegistrationStatusCommand>
{
    private readonly IUpdateCircuitRegistrationStatusService _updateCircuitRegistrationStatusService;

    public UpdateCircuitRegistrationStatusCommandHandler(
        IUpdateCircuitRegistrationStatusService updateCircuitRegistrationStatusService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _updateCircuitRegistrationStatusService = updateCircuitRegistrationStatusService;
    }

    protected override void HandleInternal(UpdateCircuitRegistrationStatusCommand command)
    {
        // A non-null CircuitId takes priority and ExternalId is then ignored. Only when CircuitId
        // is null is the string overload used. The ! only suppresses the nullable warning, so a
        // command with neither id passes null to the service.
        if (command.CircuitId is not null)
            _updateCircuitRegistrationStatusService.UpdateCircuit(command.CircuitId.Value, command.NewStatus);
        else
            _updateCircuitRegistrationStatusService.UpdateCircuit(command.ExternalId!, command.NewStatus);
    }
}
