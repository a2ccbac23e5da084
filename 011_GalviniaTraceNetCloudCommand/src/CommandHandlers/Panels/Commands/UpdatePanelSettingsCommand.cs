/*
 * Splits incoming panel settings, keyed by name, into two groups. Each value's unit is first
 * converted with ToEmbryxUnit. Names that match an EmbryxPanelSetting member go into
 * RemoteSettings, keyed by that enum value. All other names stay in Settings under their original
 * string.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;

public class UpdatePanelSettingsCommand : ICommand
{
    /// <summary>
    /// Built once for the type, this maps each EmbryxPanelSetting member's name to its value. The
    /// lookup uses the default string comparer, so a name must match exactly, including case.
    /// </summary>
    private static readonly Dictionary<string, EmbryxPanelSetting> settingDictionary = Enum.GetValues(typeof(EmbryxPanelSetting)).Cast<EmbryxPanelSetting>().ToDictionary(o => o.ToString());

    public Guid PanelId { get; }
    public IReadOnlyDictionary<string, UnitValue> Settings { get; }
    public IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> RemoteSettings { get; }

    public UpdatePanelSettingsCommand(Guid deviceId, IReadOnlyDictionary<string, UnitValue> settings)
    {
        PanelId = deviceId;
        var dict = new Dictionary<string, UnitValue>();
        var remoteDict = new Dictionary<EmbryxPanelSetting, UnitValue>();

        foreach (var (settingName, unitValue) in settings)
        {
            // The converted unit is written onto unitValue before it is stored, so both
            // dictionaries hold values with the converted unit.
            unitValue.Unit = unitValue.Unit.ToEmbryxUnit();

            // For example, a name spelled exactly like an EmbryxPanelSetting member is stored in
            // RemoteSettings under that enum value, while a name with no matching member is stored
            // in Settings under its original string.
            if (settingDictionary.TryGetValue(settingName, out EmbryxPanelSetting parsedSetting))
                remoteDict.TryAdd(parsedSetting, unitValue);
            else
                dict.TryAdd(settingName, unitValue);
        }

        Settings = dict;
        RemoteSettings = remoteDict;
    }
}
