using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

/// <summary>
/// Caches the display unit so each reading does not need a controller lookup.
/// </summary>
public interface IControllerTemperatureDisplayUnitCache
{
    /// <summary>
    /// Get the temperature display unit from the controller's limiter that hosts an device at this address
    /// Defaults to the server units if Limiter is unknowable.
    /// </summary>
    /// <param name="deviceAddress"></param>
    /// <param name="serverUnit"></param>
    /// <returns></returns>
    Unit GetControllerTemperatureDisplayUnit(EmbryxId deviceAddress, Unit serverUnit);

    /// <summary>
    /// Same as the address overload, but keyed by controller id; serverUnit is still the fallback.
    /// </summary>
    Unit GetControllerTemperatureDisplayUnit(Guid controllerId, Unit serverUnit);
}
