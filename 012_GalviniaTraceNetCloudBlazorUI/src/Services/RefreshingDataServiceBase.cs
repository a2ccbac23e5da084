/*
 * Runs a periodic refresh for derived services. A single-shot timer fires, and the handler checks
 * CanRefreshData, awaits RefreshDataAsync, then restarts the timer in a finally block. Since the
 * restart comes only after each run ends, runs of one timer never overlap and the interval counts
 * from the end of the previous run; with 5 seconds and a 2-second refresh, runs start about 7
 * seconds apart. StopTimer and Dispose unhook the handler and null the timer.
 */
using System.Timers;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Timer = System.Timers.Timer;

namespace Galvinia.TraceNetCloud.BlazorUI.Services;

public abstract class RefreshingDataServiceBase : IDisposable, IDataService
{
    private readonly int _refreshIntervalSeconds;
    private readonly IWebConsoleLogger _consoleLogger;

    private Timer _refreshDataTimer;

    protected RefreshingDataServiceBase(IWebConsoleLogger consoleLogger, int refreshIntervalSeconds = 5)
    {
        _refreshIntervalSeconds = refreshIntervalSeconds;
        _consoleLogger = consoleLogger;

        StartTimer();
    }

    public void StartTimer()
    {
        if (_refreshDataTimer?.Enabled ?? false)
        {
            return;
        }

        InitializeTimer();

        // InitializeTimer leaves the timer null when the interval is zero or less, so no refresh
        // is ever scheduled.
        if (_refreshDataTimer is null)
        {
            return;
        }

        _refreshDataTimer.Start();

        _ = Task.Run(() => LogEventAsync($"Timer Started"));
    }

    public void StopTimer()
    {
        if (_refreshDataTimer is null)
        {
            return;
        }

        _refreshDataTimer.Elapsed -= RefreshDataTimerElapsed;
        _refreshDataTimer.Close();
        _refreshDataTimer = null;
            
        _ = Task.Run(() => LogEventAsync($"Timer Halted"));
    }

    private void InitializeTimer()
    {
        //Initialize the Timer if it is not already.
        if (_refreshDataTimer != null || _refreshIntervalSeconds <= 0)
        {
            return;
        }

        _refreshDataTimer = new Timer(TimeSpan.FromSeconds(_refreshIntervalSeconds))
        {
            AutoReset = false,
            Enabled = false
        };

        _refreshDataTimer.Elapsed += RefreshDataTimerElapsed;
    }

    protected abstract bool CanRefreshData();

    protected abstract Task RefreshDataAsync();

    private async Task LogEventAsync(string eventDescription)
    {
        if (_consoleLogger != null)
        {
            await _consoleLogger.LogAsync($"{DateTimeOffset.Now.TimeOfDay} - {GetType().Name}: {eventDescription}");
        }
    }

    private async void RefreshDataTimerElapsed(object sender, ElapsedEventArgs e)
    {
        // A timer stopped after this event was raised is already null here, so the late event does
        // nothing.
        if (_refreshDataTimer is null)
        {
            return;
        }

        // Any exception, from CanRefreshData or a derived refresh, is swallowed so this async void
        // handler cannot crash the process and the timer is still restarted.
        try
        {
            if (!CanRefreshData())
            {
                return;
            }

            await LogEventAsync("Refresh Started");
            await RefreshDataAsync();
            await LogEventAsync("Refresh Complete");
        }
        catch (Exception)
        {
            // Ignored
        }
        finally
        {
            // The null-conditional call keeps a StopTimer or Dispose made during a refresh from
            // restarting the timer.
            _refreshDataTimer?.Start();
        }
    }

    public void Dispose()
    {
        if (_refreshDataTimer != null)
        {
            _refreshDataTimer.Elapsed -= RefreshDataTimerElapsed;
            _refreshDataTimer.Close();
            _refreshDataTimer = null;
        }
    }
}
