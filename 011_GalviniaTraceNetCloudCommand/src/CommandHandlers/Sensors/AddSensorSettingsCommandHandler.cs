/*
 * Applies sensor settings by forwarding the command's ExternalId and Settings dictionary to the
 * sensor settings service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors;

public class AddSensorSettingsCommandHandler : TransactedCommandHandlerBase<AddSensorSettingsCommand>
{
    private readonly IAddSensorSettingsService _addSensorSettingsService;

    public AddSensorSettingsCommandHandler(IAddSensorSettingsService addSensorSettingsService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _addSensorSettingsService = addSensorSettingsService;
    }

    /// <summary>
    /// By the time this runs, the command's constructor has already converted each setting's Unit
    /// with ToEmbryxUnit.
    /// </summary>
    protected override void HandleInternal(AddSensorSettingsCommand command)
    {
        _addSensorSettingsService.AddSettings(command.ExternalId, command.Settings);
    }
}
