/*
 * Holds the single instrumentation key of the ApplicationInsights section.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class ApplicationInsightsSettings
{
  public string InstrumentationKey { get; set; } = null!;
}
