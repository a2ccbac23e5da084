/*
 * Checks the state of the server's Windows services and of RabbitMQ and records an alert state for
 * each. When the settings allow it, it also tries to start any service that is faulted.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.HealthMonitor.Monitors;

public class ServiceHealthMonitor(
    ILogHelper logHelper,
    IApplicationSettingsProvider applicationSettingsProvider,
    IServiceScopeFactory serviceScopeFactory
) : HealthMonitorBase(logHelper, serviceScopeFactory)
{
    private readonly ILogHelper _logHelper = logHelper;
    /// <summary>
    /// Restarting is off unless the settings object is a HealthMonitorSettings with the flag set;
    /// any other type, or null, gives false.
    /// </summary>
    private readonly bool _automaticallyRestartFaultedServices = (applicationSettingsProvider.ReceiverServiceSettings as HealthMonitorSettings)?.AutomaticallyRestartFaultedServices ?? false;

    protected override async Task RunHealthCheckInternal()
    {
        await MonitorWindowsServices();
    }

    private async Task MonitorWindowsServices()
    {
        _logHelper.LogTrace("Health Monitor Started");
        var names = WindowsServiceUtilities.GetGenesisServerServices(false)
            .Select(s => s.ServiceName).ToHashSet();
        // RabbitMQ is added to the name set so it is checked along with the server's services, and
        // the set keeps it from appearing twice.
        names.Add("RabbitMQ");
        var stats = await WindowsServiceUtilities.GetServiceStats(names);
        stats.ForEach(EvaluateServiceHealth);
    }

    private void EvaluateServiceHealth(Core.ValueObjects.ValueServiceStats valueServiceStats)
    {
        // Only Running or Disabled count as healthy; any other state, such as Stopped, is
        // Critical.
        var state = valueServiceStats.ServiceState switch
        {
            "Running" or "Disabled" => SystemAlertState.Okay,
            _ => SystemAlertState.Critical
        };

        RecordSystemAlertState(valueServiceStats.DisplayName, SystemAlertType.ServiceUp, state,
            SystemAlertSeverity.Low);
        if (state == SystemAlertState.Critical && _automaticallyRestartFaultedServices)
        {
            // A failed start is logged and swallowed, so the remaining services in the ForEach are
            // still evaluated.
            try
            {
                WindowsServiceUtilities.StartService(valueServiceStats.ServiceName, 30000);
            }
            catch (Exception exception)
            {
                _logHelper.LogException($"A error was encountered when starting the service {valueServiceStats.ServiceName}", exception);
            }
        }
    }
}
