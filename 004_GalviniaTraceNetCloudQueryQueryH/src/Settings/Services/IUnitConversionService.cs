using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

/// <summary>
///     Defines methods for converting temperature and energy unit settings within configuration data for a specific
///     device.
/// </summary>
/// <remarks>
///     Implementations of this interface are responsible for converting the units of temperature, maximum energy
///     value and energy unit settings for a given device, ensuring consistent reporting or processing across
///     different unit systems. This is typically used in scenarios where user preferences for unit display or
///     integration with systems requiring specific units must be supported.
/// </remarks>
public interface IUnitConversionService
{
    /// <summary>
    ///     Converts the units for the specified configuration settings and device.
    /// </summary>
    /// <param name="settings">
    ///     The list of configuration settings to be converted. Cannot be null. Each setting will be
    ///     updated with the converted units for the specified device.
    /// </param>
    /// <param name="deviceId">
    ///     The unique identifier of the device for which unit conversion is to be performed. If the
    ///     device is not found, no conversion will be applied.
    /// </param>
    void PerformConversion(List<ConfigurationSetting> settings, Guid deviceId);

    /// <summary>
    ///     Converts the units for the specified configuration settings and device.
    /// </summary>
    /// <param name="readings">
    ///     The circuit reading to be converted. Cannot be null. Each setting will be
    ///     updated with the converted units for the specified device.
    /// </param>
    /// <param name="deviceId">
    ///     The unique identifier of the device for which unit conversion is to be performed. If the
    ///     device is not found, no conversion will be applied.
    /// </param>
    void PerformConversion(List<CircuitReadingObject> readings, Guid deviceId);
}
