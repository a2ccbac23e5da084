/*
 * Adds many circuit settings at once, with each setting type mapped to a UnitValue. The circuit is
 * addressed either by command external id or by device Guid, and unlike the single-setting form
 * there is no device index.
 */
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IAddCircuitSettingsService
{
    void AddSettings(
        string commandExternalId,
        IReadOnlyDictionary<EmbryxCircuitSetting, UnitValue> commandSettings);

    void AddSettings(
        Guid deviceId,
        IReadOnlyDictionary<EmbryxCircuitSetting, UnitValue> commandSettings);
}
