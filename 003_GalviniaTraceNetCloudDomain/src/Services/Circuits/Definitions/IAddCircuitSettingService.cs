/*
 * Adds one circuit setting through a command external id. The value is untyped and may be null,
 * the unit is text, and the byte index defaults to zero.
 */
using JetBrains.Annotations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IAddCircuitSettingService
{
    void AddSetting(
        string commandExternalId,
        EmbryxCircuitSetting settingType,
        [CanBeNull] object value,
        string unit,
        byte deviceIndex = 0);
}
