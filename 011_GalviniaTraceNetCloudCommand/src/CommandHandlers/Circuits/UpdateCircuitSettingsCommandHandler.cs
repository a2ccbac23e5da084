/*
 * Applies circuit setting changes by passing the device id, remote settings, changed settings and
 * validate-only flag to the settings service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class UpdateCircuitSettingsCommandHandler : TransactedCommandHandlerBase<UpdateCircuitSettingsCommand>
{
    private readonly IUpdateCircuitSettingsService _updateCircuitSettingsService;

    public UpdateCircuitSettingsCommandHandler(
        IUpdateCircuitSettingsService updateCircuitSettingsService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _updateCircuitSettingsService = updateCircuitSettingsService;
    }

    protected override void HandleInternal(UpdateCircuitSettingsCommand command)
    {
        // ValidateOnly goes through unchanged, so whether anything is stored depends on how
        // UpdateSettings treats that flag. RemoteSettings and ChangedSettings are two separate
        // inputs and must not be swapped.
        _updateCircuitSettingsService.UpdateSettings(command.DeviceId, command.RemoteSettings, command.ChangedSettings, command.ValidateOnly);
    }
}
