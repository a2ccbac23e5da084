/*
 * Builds a controller settings update from settings keyed by name and object index. Each setting's
 * unit is converted with ToEmbryxUnit, and each name is looked up among the
 * EmbryxControllerSetting member names. Names that match go into RemoteSettings under the enum
 * value, and the rest stay in Settings under their name. A second constructor takes already-typed
 * settings and leaves Settings empty. The static name table is shared by all instances and built
 * once from the enum.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class UpdateControllerSettingsCommand : ICommand
{
    public UpdateControllerSettingsCommand(
        Guid? panelId,
        Guid deviceId,
        IReadOnlyDictionary<(string name, byte objectIndex), UnitValue> settings,
        bool validateOnly = false)
    {
        PanelId = panelId;
        ControllerId = deviceId;
        ValidateOnly = validateOnly;
        var convertedSettings 
            = new Dictionary<(string name, byte objectIndex), UnitValue>();
        var remoteSettings 
            = new Dictionary<(EmbryxControllerSetting controllerSetting, byte objectIndex), UnitValue>();
        // The input dictionary's keys are unique, and each name maps to at most one enum member.
        // So the TryAdd calls below are not expected to collide, and on a repeat they would keep
        // the first entry rather than throw.
        foreach (var ((name, objectIndex), value) in settings)
        {
            var convertedValue = value;
            // Units are converted whichever dictionary the entry ends up in.
            convertedValue.Unit = value.Unit.ToEmbryxUnit();
            // The lookup is ordinal and case-sensitive. With a member named SomeName, ("SomeName",
            // 2) becomes (SomeName, 2) in RemoteSettings, while ("somename", 2) or an unknown name
            // stays in Settings unchanged.
            if (SettingDictionary.TryGetValue(name, out var controllerSetting))
            {
                remoteSettings.TryAdd((controllerSetting, objectIndex), convertedValue);
            }
            else
            {
                convertedSettings.TryAdd((name, objectIndex), convertedValue);                
            }
        }
        Settings = convertedSettings;
        RemoteSettings = remoteSettings;
    }

    /// <summary>
    /// This overload does not convert units, leaves Settings empty and leaves ValidateOnly false.
    /// Callers must pass settings that are already typed and in the target units.
    /// </summary>
    public UpdateControllerSettingsCommand(
        Guid? panelId,
        Guid deviceId,
        IReadOnlyDictionary<(EmbryxControllerSetting controllerSetting, byte objectIndex), UnitValue> remoteSettings)
    {
        PanelId = panelId;
        ControllerId = deviceId;
        Settings = new Dictionary<(string name, byte objectIndex), UnitValue>();
        RemoteSettings = remoteSettings;
    }

    public Guid? PanelId { get; }
    public Guid ControllerId { get; }
    public bool ValidateOnly { get; }

    public IReadOnlyDictionary<(string name, byte objectIndex), UnitValue> Settings { get; }

    public IReadOnlyDictionary<(EmbryxControllerSetting controllerSetting, byte objectIndex), UnitValue> RemoteSettings { get; }
    
    /// <summary>
    /// Keys are the enum member names from ToString. The table is built when the class is first
    /// used and is shared by every instance.
    /// </summary>
    private static readonly Dictionary<string, EmbryxControllerSetting> SettingDictionary
        = Enum.GetValues(typeof(EmbryxControllerSetting))
            .Cast<EmbryxControllerSetting>().ToDictionary(o => o.ToString());
}
