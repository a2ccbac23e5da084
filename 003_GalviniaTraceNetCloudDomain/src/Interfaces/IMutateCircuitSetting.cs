/*
 * Exposes an item's ExternalId and its EmbryxCircuitSetting type, and lets UpdateSettingType
 * replace that type.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Interfaces;

public interface IMutateCircuitSetting
{
    string ExternalId { get; }
    EmbryxCircuitSetting SettingType { get; }

    void UpdateSettingType(EmbryxCircuitSetting newSettingType);
}
