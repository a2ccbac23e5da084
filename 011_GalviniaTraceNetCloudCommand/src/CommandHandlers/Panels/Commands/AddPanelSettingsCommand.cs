/*
 * Immutable request to add panel settings to the device with the given external id.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;

public class AddPanelSettingsCommand : ICommand
{
    public AddPanelSettingsCommand(string externalId, IReadOnlyDictionary<(EmbryxPanelSetting, byte), UnitValue> settings)
    {
        ExternalId = externalId;
        Settings = settings;
    }

    public string ExternalId { get; }
    /// <summary>
    /// Each key pairs a setting with a byte, so the same setting can appear more than once with
    /// different byte values.
    /// </summary>
    public IReadOnlyDictionary<(EmbryxPanelSetting, byte), UnitValue> Settings { get; }
}
