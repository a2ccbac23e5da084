/*
 * Reverts one circuit setting, addressed by circuit Guid, with an untyped value that may be null,
 * unit text and a byte index defaulting to zero. It mirrors IAddCircuitSettingService.
 */
using JetBrains.Annotations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface IRevertCircuitSettingService
{
    void RevertSetting(
        Guid circuitId,
        EmbryxCircuitSetting settingType,
        [CanBeNull] object value,
        string unit,
        byte deviceIndex = 0);
}
