namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Views;

/// <summary>
/// Defines the different set point types.
/// </summary>
public enum SetPointType
{
    /// <summary>
    /// The temperature high alarm set point.
    /// </summary>
    TemperatureHighAlarm,

    /// <summary>
    /// The temperature low alarm set point.
    /// </summary>
    TemperatureLowAlarm,

    /// <summary>
    /// The maintain temperature set point.
    /// </summary>
    TemperatureMaintain
}
