/*
 * Carries settings for the sensor with the given external id, keyed by setting type.
 */
using System.Collections.Frozen;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;

public class AddSensorSettingsCommand : ICommand
{
    public AddSensorSettingsCommand(string externalId, IReadOnlyDictionary<EmbryxSensorSetting, UnitValue> settings)
    {
        ExternalId = externalId;
        Settings = settings;

        // Rewrites each value's Unit through ToEmbryxUnit as the command is built. An empty
        // dictionary changes nothing, and a null one makes this loop throw.
        foreach (var (_, value) in settings)
        {
            value.Unit = value.Unit.ToEmbryxUnit();
        }
    }

    public string ExternalId { get; }
    public IReadOnlyDictionary<EmbryxSensorSetting, UnitValue> Settings { get; }
}
