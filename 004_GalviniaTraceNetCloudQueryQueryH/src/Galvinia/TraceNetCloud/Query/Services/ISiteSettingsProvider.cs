using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Query.Services;

/// <summary>
///     Defines a contract for providing site settings, including temperature unit display preferences.
/// </summary>
/// <remarks>
///     Implementations of this interface enable components to refresh site-specific settings on demand and retrieve
///     the current temperature unit setting for display purposes. This is particularly useful in scenarios where
///     user or site preferences for temperature units can change at runtime, such as in configurable dashboards or
///     multi-tenant environments.
/// </remarks>
public interface ISiteSettingsProvider
{
    /// <summary>
    ///     Gets the current temperature unit setting used for display purposes.
    /// </summary>
    TemperatureUnitSetting TemperatureUnitDisplay { get; }

    /// <summary>
    ///     Forces the refresh of the current list of site settings.
    /// </summary>
    void ForceRefresh();
}
