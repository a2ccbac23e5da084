/*
 * Adds a batch of circuit settings. The circuit is found by Guid when the command carries one and
 * by external id otherwise. The same settings collection goes to whichever AddSettings overload is
 * chosen.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class AddCircuitSettingsCommandHandler : TransactedCommandHandlerBase<AddCircuitSettingsCommand>
{
    private readonly IAddCircuitSettingsService _addCircuitSettingsService;

    public AddCircuitSettingsCommandHandler(
        IAddCircuitSettingsService addCircuitSettingsService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _addCircuitSettingsService = addCircuitSettingsService;
    }

    protected override void HandleInternal(AddCircuitSettingsCommand command)
    {
        // DeviceId wins: when it has a value, ExternalId is ignored. Only a null DeviceId makes
        // the string overload run. The ! only silences the compiler, so if both ids are null the
        // service receives null.
        if (command.DeviceId is not null)
            _addCircuitSettingsService.AddSettings(command.DeviceId.Value, command.Settings);
        else
            _addCircuitSettingsService.AddSettings(command.ExternalId!, command.Settings);
    }
}
