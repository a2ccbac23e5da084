/*
 * Forwards an AddCircuitSettingCommand to the setting service as a single AddSetting call. The
 * circuit is named only by its ExternalId, and the handler holds no state beyond the injected
 * service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class AddCircuitSettingCommandHandler : TransactedCommandHandlerBase<AddCircuitSettingCommand>
{
    private readonly IAddCircuitSettingService _addCircuitSettingService;

    public AddCircuitSettingCommandHandler(
        IAddCircuitSettingService addCircuitSettingService,
        ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _addCircuitSettingService = addCircuitSettingService;
    }

    protected override void HandleInternal(AddCircuitSettingCommand command)
    {
        // The setting is addressed by the string ExternalId, not a Guid, and DeviceIndex goes
        // along with it unchanged. Value and Unit reach the service exactly as the command holds
        // them.
        _addCircuitSettingService.AddSetting(
            command.ExternalId,
            command.SettingType,
            command.Value,
            command.Unit,
            command.DeviceIndex);
    }
}
