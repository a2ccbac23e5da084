/*
 * Builds a settings update for a network device, named either by Guid or by external ID. The first
 * constructor rewrites each unit with ToEmbryxUnit and splits entries: names exactly matching an
 * EmbryxNetworkDeviceSetting member go to RemoteSettings, the rest to Settings. The other two take
 * typed settings and leave Settings empty.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class UpdateNetworkDeviceSettingsCommand : ICommand
{
    /* FIELDS
     *****************************************************/

    private static readonly Dictionary<string, EmbryxNetworkDeviceSetting> settingDictionary = 
        Enum.GetValues(typeof(EmbryxNetworkDeviceSetting)).Cast<EmbryxNetworkDeviceSetting>()
            .ToDictionary(o => o.ToString());

    /* PROPERTIES
	 *****************************************************/

	public Guid NetworkDeviceId { get; }

    /// <summary>
    /// The Guid constructors leave this empty rather than null; the external-ID constructor
    /// likewise leaves NetworkDeviceId as Guid.Empty.
    /// </summary>
    public string ExternalId { get; } = string.Empty;

    public IReadOnlyDictionary<string, UnitValue> Settings { get; }
    public IReadOnlyDictionary<EmbryxNetworkDeviceSetting, UnitValue> RemoteSettings { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public UpdateNetworkDeviceSettingsCommand(Guid deviceId, IReadOnlyDictionary<(string name, byte index), UnitValue> settings)
	{
		NetworkDeviceId = deviceId;

        var extendedSettings = new Dictionary<string, UnitValue>();
        var remoteSettings = new Dictionary<EmbryxNetworkDeviceSetting, UnitValue>();

        // Each key's byte index is dropped, so same-name entries collapse: of ("X", 0) and ("X",
        // 1), TryAdd keeps whichever comes first.
        foreach (var (name, value) in settings)
        {
            var unitValue = value;
            unitValue.Unit = unitValue.Unit.ToEmbryxUnit();
            // The static lookup uses the default case-sensitive string comparer, so a name
            // differing from a member only in case lands in Settings.
            if (settingDictionary.TryGetValue(name.name, out var settingKey))
            {
                remoteSettings.TryAdd(settingKey, unitValue);
                continue;
            }
            
            extendedSettings.TryAdd(name.name, unitValue);
        }
        
        Settings = extendedSettings;
        RemoteSettings = remoteSettings;
    }

    public UpdateNetworkDeviceSettingsCommand(Guid deviceId, IReadOnlyDictionary<EmbryxNetworkDeviceSetting, UnitValue> remoteSettings)
    {
        NetworkDeviceId = deviceId;
        Settings = new Dictionary<string, UnitValue>();
        RemoteSettings = remoteSettings;
    }

    public UpdateNetworkDeviceSettingsCommand(string externalId, IReadOnlyDictionary<EmbryxNetworkDeviceSetting, UnitValue> remoteSettings)
    {
	    ExternalId = externalId;
	    Settings = new Dictionary<string, UnitValue>();
	    RemoteSettings = remoteSettings;
    }
}
