/*
 * Runs the open joining mode countdown for the gateway device and passes its progress to
 * registered observers. Start and Stop write the gateway's OpenJoin setting through a command
 * handler. The manager reacts to the mode change itself through OpenJoiningModeUpdatedMessage
 * events from the hub it subscribes to in the constructor. An active message starts a one-second
 * timer that counts down the configured length, with started and tick notifications along the way.
 * At zero the timer stops and the setting is switched off. An inactive message resets the
 * countdown and notifies observers that the mode has stopped. The gateway id is looked up on first
 * use and then cached.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkDevices.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class OpenJoiningModeManager : IEventObserver<OpenJoiningModeUpdatedMessage>, IOpenJoiningModeManager, IDisposable
    {
        private readonly ILogHelper _logHelper;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        /// <summary>
        /// Observers are notified through a copy of this list, so changes to it during a callback
        /// do not disturb the loop.
        /// </summary>
        private readonly List<IOpenJoiningModeObserver> _observers = new();
        /// <summary>
        /// Fires every second and keeps repeating until it is stopped.
        /// </summary>
        private readonly Timer _timer = new(1000);
        private readonly int _timerLengthSeconds;
        private readonly IGenesisServerSettingsProvider _genesisServerSettingsProvider;
        private Guid _gatewayDeviceId;
        /// <summary>
        /// Zero means no countdown is running; Update uses this to ignore repeated start messages.
        /// </summary>
        private int _secondsRemaining;
        
        public OpenJoiningModeManager(IGenesisServerSettingsProvider genesisServerSettingsProvider, ILogHelper logHelper, IServiceScopeFactory serviceScopeFactory, OpenJoiningModeUpdatedEventHub ojmEventHub)
        {
            _logHelper = logHelper;
            _serviceScopeFactory = serviceScopeFactory;
            _genesisServerSettingsProvider = genesisServerSettingsProvider;
            ojmEventHub.RegisterObserver(this);
            // Switches off any open join left on the gateway when the manager is created.
            StopOpenJoiningMode();
            // A configured value of 0 falls back to 30 seconds; any other value, such as 60, is
            // used as given.
            _timerLengthSeconds = genesisServerSettingsProvider.GetConfigSettings().BlazorUISettings.OpenJoiningModeTimerLengthSeconds != 0
                ? genesisServerSettingsProvider.GetConfigSettings().BlazorUISettings.OpenJoiningModeTimerLengthSeconds
                : 30;
            _timer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// For a length of 3, Update reports 3, the ticks report 2, 1 and 0, and the tick after
        /// that stops the timer and writes the setting off, roughly length plus one seconds after
        /// the start.
        /// </summary>
        private void OnTimerElapsed(object sender, EventArgs args)
        {
            var timer = sender as Timer;
            if (_secondsRemaining > 0)
            {
                _secondsRemaining--;
                NotifyCountDownTick();
                return;
            }
            timer?.Stop();
            StopOpenJoiningMode();
        }

        public void Update(OpenJoiningModeUpdatedMessage eventMessage)
        {
            if (eventMessage.IsActive)
            {
                // An active message that arrives while a countdown is running does not restart it.
                if (_secondsRemaining > 0)
                {
                    return;
                }
                _secondsRemaining = _timerLengthSeconds;
                _timer.Start();
                NotifyOpenJoiningModeStarted();
                NotifyCountDownTick();
                return;
            }

            // Stopping also sends a final tick, which reports 0 to observers.
            _timer.Stop();
            _secondsRemaining = 0;
            NotifyOpenJoiningModeStopped();
            NotifyCountDownTick();
        }
        /// <summary>
        /// Null observers are ignored; adding the same observer twice is allowed.
        /// </summary>
        public void RegisterObserver(IOpenJoiningModeObserver observer)
        {
            if (observer == null)
            {
                return;
            }
            _observers.Add(observer);
        }
        public void DeregisterObserver(IOpenJoiningModeObserver observer)
        {
            if (observer == null)
            {
                return;
            }
            _observers.Remove(observer);
        }

        public void StartOpenJoiningMode()
        {
            _logHelper.LogTrace("Initializing Open Join Mode");
            // Writes off and then on, so any session already open on the gateway is closed before
            // a new one opens.
            SetOpenJoiningMode(false);
            SetOpenJoiningMode(true);
            _logHelper.LogTrace("Done");
        }

        public void StopOpenJoiningMode()
        {
            _logHelper.LogTrace("Stopping existing Open Joining Mode session ...");
            SetOpenJoiningMode(false);
            _logHelper.LogTrace("Done");
        }

        /// <summary>
        /// Does nothing when no gateway id can be found.
        /// </summary>
        private void SetOpenJoiningMode(bool value)
        {
            if (!GatewayExists)
            {
                return;
            }
            
            // The setting is addressed by name and port 0, and its value is sent as lowercase
            // "true" or "false".
            var settings = new Dictionary<(string setting, byte portId), UnitValue>
            {
                { (EmbryxNetworkDeviceSetting.OpenJoin.ToString(), 0), new UnitValue(value.ToString().ToLower()) }
            };

            using var scope = _serviceScopeFactory.CreateScope();
            var updateNetworkDeviceSettingsHandler = scope.ServiceProvider.GetService<ICommandHandler<UpdateNetworkDeviceSettingsCommand>>();
            updateNetworkDeviceSettingsHandler.Handle(new UpdateNetworkDeviceSettingsCommand(_gatewayDeviceId, settings));
        }
        
        private bool GatewayExists => GatewayDeviceId != default;
        /// <summary>
        /// Looks the id up on first use and caches the first id the query returns. An empty result
        /// or an exception leaves the field at default, so the next access tries again.
        /// </summary>
        private Guid GatewayDeviceId
        {
            get
            {
                if (_gatewayDeviceId == default)
                {
                    try
                    {
                        using var scope = _serviceScopeFactory.CreateScope();
                        var getSwordfishIdsQueryHandler = scope.ServiceProvider.GetService<IQueryHandler<GetSwordfishIdsQuery, List<Guid>>>();
                        _gatewayDeviceId = getSwordfishIdsQueryHandler.Handle(new GetSwordfishIdsQuery()).FirstOrDefault();
                    }
                    catch (Exception e)
                    {
                        _logHelper.LogException("Error occurred attempting to get the Gateway DeviceId", e);
                        return default;
                    }
                }

                return _gatewayDeviceId;
            }
        }

        /// <summary>
        /// This and the other notify methods skip null entries and log each observer's exception,
        /// so one failing observer does not block the rest.
        /// </summary>
        private void NotifyOpenJoiningModeStarted()
        {
            _observers.ToList().ForEach(o =>
            {
                if (o == null)
                {
                    return;
                }
                try
                {
                    o.OpenJoiningModeStarted();
                }
                catch (Exception ex)
                {
                    _logHelper.LogException("An Exception occurred while attempting to notify an observer of type " + o.GetType().Name + " that OJM has started.", ex);
                }

            });
        }

        private void NotifyCountDownTick()
        {
            _observers.ToList().ForEach(o =>
            {
                if (o == null)
                {
                    return;
                }
                try
                {
                    o?.CountDownTick(_secondsRemaining);
                }
                catch (Exception ex)
                {
                    _logHelper.LogException("An Exception occurred while attempting to notify an observer of type " + o.GetType().Name + " that the timer has ticked.", ex);
                }
            });
        }

        private void NotifyOpenJoiningModeStopped()
        {
            _observers.ToList().ForEach(o =>
            {
                if (o == null)
                {
                    return;
                }
                try
                {
                    o.OpenJoiningModeStopped();
                }
                catch (Exception ex)
                {
                    _logHelper.LogException("An Exception occurred while attempting to notify an observer of type " + o.GetType().Name + " that OJM has stopped.", ex);
                }

            });
        }
        /// <summary>
        /// Writes the setting off before the timer is disposed.
        /// </summary>
        public void Dispose()
        {
            StopOpenJoiningMode();
            _timer?.Dispose();
        }
    }
}
