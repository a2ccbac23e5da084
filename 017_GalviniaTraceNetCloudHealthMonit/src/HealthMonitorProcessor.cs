/*
 * Drives all registered health monitors on a repeating timer inside the host. Construction picks
 * up HealthMonitorSettings or a default and arms a one-shot timer. Each tick stops the timer,
 * starts every monitor's check at once, waits for all of them and only then restarts the timer, so
 * runs never overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.HealthMonitor.Definitions;

using Timer = System.Timers.Timer;



namespace Galvinia.TraceNetCloud.HealthMonitor;

public class HealthMonitorProcessor
    : IHostedService, IDisposable
{

    private readonly ILogHelper _logHelper;
    private readonly IQueryRunner _queryRunner;
    private readonly Timer _timer = new();
    private readonly HealthMonitorSettings _healthMonitorSettings;
    private readonly List<IHealthMonitorService> _healthMonitorServices;


    public HealthMonitorProcessor(ILogHelper logHelper, Util.Interfaces.IApplicationSettingsProvider applicationSettingsProvider, IEnumerable<IHealthMonitorService> healthMonitorServices, IQueryRunner queryRunner)
    {
        _logHelper = logHelper;
        _queryRunner = queryRunner;
        var healthMonitorSettings  = applicationSettingsProvider.ReceiverServiceSettings as HealthMonitorSettings;
        // If the provider's settings are not HealthMonitorSettings, a default instance with no
        // queue topic filters is used, and its run interval drives the timer.
        _healthMonitorSettings = healthMonitorSettings ?? new HealthMonitorSettings { QueueTopicFilters = [] };
        _healthMonitorServices = healthMonitorServices.ToList();

        // At construction every live alert is reset to Inactive with severity None, so alerts left
        // over from a previous run do not persist until the first check replaces them. A failed
        // reset is logged, and the monitor still starts.
        try
        {
            _queryRunner.ExecuteQuery("UPDATE LiveSystemAlert SET SystemAlertState = 'Inactive', SystemAlertSeverity = 'None', LastUpdatedDate = GETUTCDATE()");
        }
        catch (Exception ex)
        {
            _logHelper.LogError(ex);
        }

        _timer.Interval = _healthMonitorSettings.HealthMonitorRunIntervalMs;
        // With AutoReset false the timer fires once per Start, and Timer_Elapsed restarts it after
        // the run. The interval therefore counts from the end of one run: with 60000 ms and a 10 s
        // run, runs begin about 70 s apart.
        _timer.AutoReset = false;
        _timer.Elapsed += Timer_Elapsed;
        _timer.Enabled = true;

    }

    private async void Timer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        _timer.Stop();

        await Task.WhenAll(_healthMonitorServices.Select(RunHealthCheckSafe));

        _timer.Start();
    }

    /// <summary>
    /// Catches per monitor, so an exception is logged rather than escaping the async void timer
    /// handler.
    /// </summary>
    private async Task RunHealthCheckSafe(IHealthMonitorService service)
    {
        try
        {
            await service.RunHealthCheck();
        }
        catch (Exception ex)
        {
           _logHelper.LogError(ex);
        }
    }
    public void Dispose()
    {
        _timer.Stop();
        _timer.Dispose();
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _timer.Start();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Stops only the timer and does not wait for a check already running.
    /// </summary>
    public Task StopAsync(CancellationToken cancellationToken)
    {
        _timer.Stop();
        return Task.CompletedTask;
    }
}
