/*
 * Reverts setting changes that are not confirmed in time. Each message whose requested value
 * differs from its current value starts a one-shot timer keyed by device id, setting type and
 * device index. A later message for the same key whose values match stops and removes that timer.
 * If the timer fires first, its entry is removed and SettingChangeTimeout picks a revert command
 * by device type, carrying the message's current value. The manager registers itself with the
 * setting hub on construction and unregisters in Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global;

public class PendingSettingManager : IEventObserver<SettingChangeMessage>, IPendingSettingManager, IDisposable
{
    /// <summary>
    /// Acts as a floor, not a fallback: a configured timeout below 30 seconds is raised to 30.
    /// </summary>
    private const int DefaultTimerLengthSeconds = 30;

    private readonly ILogHelper _logHelper;

    private readonly IServiceScopeFactory _serviceScopeFactory;

    private readonly SettingEventHub _settingEventHub;

    /// <summary>
    /// Derived once, for example a configured 45 gives 45000 ms and a configured 10 gives 30000 ms.
    /// </summary>
    private readonly int _timerLengthMilliseconds;

    private readonly IGenesisServerSettingsProvider _settingsProvider;

    /// <summary>
    /// Holds one pending timer per change key; a key is present only while its revert is still
    /// waiting.
    /// </summary>
    private readonly ConcurrentDictionary<string, Timer> _timers = [];

    public PendingSettingManager(IGenesisServerSettingsProvider genesisServerSettingsProvider, ILogHelper logHelper,
        IServiceScopeFactory serviceScopeFactory, SettingEventHub settingEventHub)
    {
        _logHelper = logHelper;
        _serviceScopeFactory = serviceScopeFactory;
        _settingEventHub = settingEventHub;
        _timerLengthMilliseconds = GetTimerLengthSeconds(genesisServerSettingsProvider) * 1000;

        // Paired with the UnregisterObserver call in Dispose.
        _settingEventHub.RegisterObserver(this);
        
        _settingsProvider = genesisServerSettingsProvider;
    }

    private static int GetTimerLengthSeconds(IGenesisServerSettingsProvider genesisServerSettingsProvider)
    {
        var settingsTimerLength = genesisServerSettingsProvider.GetConfigSettings().BlazorUISettings
            .SettingChangeTimeoutLengthSeconds;

        // Math.Max keeps the larger value, so 20 configured becomes 30 and 60 stays 60.
        return Math.Max(settingsTimerLength, DefaultTimerLengthSeconds);
    }

    private void SetTimer(SettingChangeMessage eventMessage)
    {
        // Only the first mismatched message for a key starts a timer; later ones while it is
        // pending leave its deadline unchanged.
        if (_timers.TryAdd(TimerKey(eventMessage), new Timer(_timerLengthMilliseconds)))
        {
            var timer = _timers[TimerKey(eventMessage)];
            // The handler captures the message that created the timer, so the revert uses that
            // message's values even if later messages for the key arrived.
            timer.Elapsed += async (sender, e) =>
            {
                // Exceptions are caught inside the async lambda because an async void event
                // handler has no caller to pass them to; they are logged with the key.
                try
                {
                    await OnTimerElapsed(eventMessage);
                }
                catch (Exception ex)
                {
                    _logHelper.LogException($"Setting revert failed for {TimerKey(eventMessage)}", ex);
                }
            };
            // Fires once; the entry is then removed in OnTimerElapsed rather than rearmed.
            timer.AutoReset = false;
            timer.Start();
        }
    }

    private async Task OnTimerElapsed(SettingChangeMessage settingChangeMessage)
    {
       // The entry is removed before the revert starts, so a new mismatched message for this key
       // can start a fresh timer while the revert runs.
       if (_timers.TryRemove(TimerKey(settingChangeMessage), out var timer))
       {
           timer.Stop();
           timer.Dispose();
       }

       await SettingChangeTimeout(settingChangeMessage);
    }

    /// <summary>
    /// Parts are joined with no separator, so device id "A1", setting "Gain" and index 2 give
    /// "A1Gain2".
    /// </summary>
    private static string TimerKey(SettingChangeMessage message) 
        => $"{message.DeviceId}{message.SettingType}{message.DeviceIndex}";
    
    public void Update(SettingChangeMessage eventMessage)
    {
        // The comparison ignores case in the current culture, so requested "On" and current "on"
        // count as confirmed.
        if (!string.Equals(eventMessage.RequestedValue, eventMessage.CurrentValue, StringComparison.CurrentCultureIgnoreCase))
        {
            SetTimer(eventMessage);
        }
        else
        {
            // Matching values mean the change has been applied, so any pending timer for the key
            // is stopped and dropped; with no timer, nothing happens.
            if (_timers.TryRemove(TimerKey(eventMessage), out var timer))
            {
                timer.Stop();
                timer.Dispose();
            }
        }
    }

    /// <summary>
    /// Public, so it can also be called directly; it leaves the timer dictionary untouched.
    /// </summary>
    public async Task SettingChangeTimeout(SettingChangeMessage settingChangeMessage)
    {
        var deviceId = settingChangeMessage.DeviceId;

        // The scope lives for one revert, so the command handler and its dependencies are disposed
        // when this method returns.
        using var scope = _serviceScopeFactory.CreateScope();
        switch (settingChangeMessage.DeviceType)
        {
            case "Sensor":
                var revertSensorSettingsCommandHandler =
                    scope.ServiceProvider
                        .GetService<ICommandHandler<RevertSensorSettingCommand>>();
                
                // A setting name that does not parse as this enum ends the method with no revert
                // sent.
                if (!Enum.TryParse<EmbryxSensorSetting>(settingChangeMessage.SettingType, out var sensorSetting))
                {
                    return;
                }
                // The command reverts to CurrentValue, the value reported before the change, in
                // the message's unit.
                var revertSensorSettingCommand =
                    new RevertSensorSettingCommand(deviceId, sensorSetting, settingChangeMessage.CurrentValue, settingChangeMessage.Unit);

                // The synchronous handler runs on the thread pool and is awaited, so the
                // elapsed-timer thread is not blocked during the command.
                await Task.Run(() =>
                {
                    revertSensorSettingsCommandHandler!.Handle(revertSensorSettingCommand);
                });
                break;
            case "Circuit":
                var revertCircuitSettingsCommandHandler =
                    scope.ServiceProvider
                        .GetService<ICommandHandler<RevertCircuitSettingCommand>>();

                if (!Enum.TryParse<EmbryxCircuitSetting>(settingChangeMessage.SettingType, out var circuitSetting))
                {
                    return;
                }
                // Circuits also pass DeviceIndex; the byte cast keeps only the low 8 bits in the
                // default unchecked context, so 257 would become 1.
                var revertCircuitSettingCommand =
                    new RevertCircuitSettingCommand(deviceId, circuitSetting, settingChangeMessage.CurrentValue, settingChangeMessage.Unit, (byte) settingChangeMessage.DeviceIndex);

                await Task.Run(() =>
                {
                    revertCircuitSettingsCommandHandler!.Handle(revertCircuitSettingCommand);
                });
                break;
            case "Controller":
                var revertControllerSettingsCommandHandler =
                    scope.ServiceProvider
                        .GetService<ICommandHandler<RevertControllerSettingCommand>>();

                if (!Enum.TryParse<EmbryxControllerSetting>(settingChangeMessage.SettingType,
                        out var controllerSetting))
                {
                    return;
                }
                var revertControllerSettingCommand =
                    new RevertControllerSettingCommand(deviceId, controllerSetting, settingChangeMessage.CurrentValue, settingChangeMessage.Unit);

                await Task.Run(() =>
                {
                    revertControllerSettingsCommandHandler!.Handle(revertControllerSettingCommand);
                });
                break;
            // Bridge and Gateway share the network-device revert command and setting enum.
            case "Bridge":
            case "Gateway":
                var revertNetworkDeviceSettingsCommandHandler =
                    scope.ServiceProvider
                        .GetService<ICommandHandler<RevertNetworkDeviceSettingCommand>>();

                if (!Enum.TryParse<EmbryxNetworkDeviceSetting>(settingChangeMessage.SettingType,
                        out var networkDeviceSetting))
                {
                    return;
                }
                var revertNetworkDeviceSettingCommand =
                    new RevertNetworkDeviceSettingCommand(deviceId, networkDeviceSetting, settingChangeMessage.CurrentValue, settingChangeMessage.Unit);

                await Task.Run(() =>
                {
                    revertNetworkDeviceSettingsCommandHandler!.Handle(revertNetworkDeviceSettingCommand);
                });
                break;
            // Any other device type is ignored without logging.
            default:
                return;
        }
    }

    /// <summary>
    /// Undoes the registration made in the constructor.
    /// </summary>
    public void Dispose()
    {
        _settingEventHub.UnregisterObserver(this);
    }
}
