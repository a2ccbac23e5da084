/*
 * Reads and edits one device's configuration settings and keeps them current.
 * GetPanelDeviceSettings loads the settings, sorts them and indexes them by (SettingType, Index)
 * in _settings, and it records the device id. The base class's timed refresh and
 * SettingChangeMessage pushes from SettingEventHub then keep the same objects current. Circuit
 * commands run on the thread pool. Validation sends the same update command as
 * UpdateCircuitSettings with a final true flag, and it turns the validation exception into
 * per-setting error lists. Each change is reported to listeners through the SettingUpdated and
 * SettingsValidationUpdated callbacks.
 */
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Services
{
    public class SettingsService : RefreshingDataServiceBase, ISettingsService, IEventObserver<SettingChangeMessage>, IDisposable
    {
        private readonly IQueryHandlerInvoker<GetSettingsByDeviceIdQuery, ConfigurationSettings> _getDeviceSettingsQueryHandler;
        private readonly IQueryHandlerInvoker<GetSettingOptionsByControllerTypeAndSettingTypeQuery, List<SettingOption>> _getDeviceSettingOptionsQueryHandler;
        private readonly ICommandHandlerInvoker<ChangeCircuitLockoutTagOutCommand> _changeCircuitLockoutTagOutCommandHandler;
        private readonly ICommandHandlerInvoker<ChangeCircuitPowerStateCommand> _changeCircuitPowerStateCommandHandler;
		private readonly ICommandHandlerInvoker<UpdateCircuitSettingsCommand> _updateCircuitSettingsCommandHandler;

		private readonly IGenesisServerSettingsProvider _settingsProvider;
		private readonly SettingEventHub _settingEventHub;
		private Guid _deviceId;
		/// <summary>
		/// Keyed by (SettingType, Index) and rebuilt on each load; Update and ParseErrorKey read it
		/// to find a setting.
		/// </summary>
		private Dictionary<(string SettingType, byte Index), ConfigurationSetting>? _settings = new Dictionary<(string SettingType, byte Index), ConfigurationSetting> ();
		private ConfigurationSettings _configurationSettings;
        private readonly object _validationLock = new object();
        private bool _currentlyValidating = false;
        private bool _invalidSettings = false;
		public Func<ConfigurationSetting, Task>? SettingUpdated { get; set; }
		public Action<bool>? SettingsValidationUpdated { get; set; }
        
		private Action? DataUpdated { get; set; }

		public SettingsService(IQueryHandlerInvoker<GetSettingsByDeviceIdQuery, ConfigurationSettings> getDeviceSettingsQueryHandler,
            IQueryHandlerInvoker<GetSettingOptionsByControllerTypeAndSettingTypeQuery, List<SettingOption>> getDeviceSettingOptionsQueryHandler,
            ICommandHandlerInvoker<ChangeCircuitLockoutTagOutCommand> changeCircuitLockoutTagOutCommandHandler,
            ICommandHandlerInvoker<ChangeCircuitPowerStateCommand> changeCircuitPowerStateCommandHandler,
            ICommandHandlerInvoker<UpdateCircuitSettingsCommand> updateCircuitSettingsCommandHandler,
            SettingEventHub settingEventHub, 
            IGenesisServerSettingsProvider settingsProvider,
			IWebConsoleLogger consoleLogger) : base(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
		{
            _getDeviceSettingsQueryHandler = getDeviceSettingsQueryHandler;
            _getDeviceSettingOptionsQueryHandler = getDeviceSettingOptionsQueryHandler;
            _changeCircuitLockoutTagOutCommandHandler = changeCircuitLockoutTagOutCommandHandler;
            _changeCircuitPowerStateCommandHandler = changeCircuitPowerStateCommandHandler;
            _updateCircuitSettingsCommandHandler = updateCircuitSettingsCommandHandler;
			_settingEventHub = settingEventHub;
			_settingsProvider = settingsProvider;
            // The hub can call Update from this point on; Dispose removes the registration.
            _settingEventHub.RegisterObserver(this);
        }

        protected override bool CanRefreshData()
        {
            return true;
        }

        protected override async Task RefreshDataAsync()
		{
			// Reloads whichever device was last loaded; before any load _deviceId is Guid.Empty,
			// which yields empty settings.
			await this.GetPanelDeviceSettings(_deviceId);

			// Passes a blank setting when the list is empty, so listeners are still told that a
			// refresh happened.
			SettingUpdated?.Invoke(_configurationSettings.Settings.FirstOrDefault() ?? new ConfigurationSetting());
        }

		/// <summary>
		/// Works synchronously and returns an already completed task.
		/// </summary>
		public Task<ConfigurationSettings> GetPanelDeviceSettings(Guid deviceId)
        {
            _configurationSettings = deviceId == Guid.Empty ? new ConfigurationSettings() 
                                                            : _getDeviceSettingsQueryHandler.Handle(new GetSettingsByDeviceIdQuery(deviceId));
            // false sorts before true, so basic settings come first, each group ordered by
            // SettingType.
            _configurationSettings.Settings = _configurationSettings.Settings.OrderBy(s => s.IsAdvanced).ThenBy(s => s.SettingType).ToList();
            _deviceId = deviceId;

            // ToDictionary throws if two settings share a (SettingType, Index) pair. The
            // dictionary is built before FixLimiterSettings, so settings removed there can still
            // be found here. Its values are the same objects as those in the list, so edits made
            // in Update show in both.
            _settings = _configurationSettings.Settings.ToDictionary((o) => {return (o.SettingType, o.Index);});

            FixLimiterSettings();

            foreach (ConfigurationSetting setting in _configurationSettings.Settings)
            {
                // Stamps every loaded setting with the load time in UTC.
                setting.OccurredAt = DateTime.UtcNow;
			}
			
			return Task.FromResult(_configurationSettings);
        }

		/// <summary>
		/// For Limiter devices, removes from the list each supported circuit setting whose metadata
		/// says it is not an Embryx setting. Other device types and a null DeviceType leave the
		/// list as it is.
		/// </summary>
		private void FixLimiterSettings()
        {
			if(_configurationSettings.DeviceType == null) { return; }
            if(_configurationSettings.DeviceType.Equals(nameof(DeviceType.Limiter)))
            {
				var ignoredSettings = SettingsHelper.GetSupportedValuesForDevice<EmbryxCircuitSetting>(DeviceType.Limiter);

                foreach(var circuitSetting in ignoredSettings)
                {
                    var settingMetadata = circuitSetting.EmbryxSettingMetadata();
                    
                    if(!settingMetadata.IsEmbryxSetting) 
                    {
                        // Only the first setting of that type is removed, even if several indexes
                        // share the type.
                        var settingToIgnore = _configurationSettings.Settings.FirstOrDefault(s => s.SettingType.Equals(circuitSetting.ToString()));

                        if(settingToIgnore != null)
                        {
                            _configurationSettings.Settings.Remove(settingToIgnore);
                        }
                    }
                }
            }
        }

        public async Task<List<SettingOption>> GetControllerSettingOptions(DeviceType controllerType, string settingType)
        {
			var query = new GetSettingOptionsByControllerTypeAndSettingTypeQuery(controllerType, settingType);
			// Runs the synchronous query on the thread pool so the caller is not blocked.
			var result = await Task.Run(() =>
			{
				var options = _getDeviceSettingOptionsQueryHandler.Handle(query);
				return options;
			});

			return result;
		}

		public async Task ChangeCircuitPowerState(Guid circuitId, CircuitPowerStateSetting state)
		{
            var command = new ChangeCircuitPowerStateCommand(circuitId, state);

			await Task.Run(() =>
			{
                _changeCircuitPowerStateCommandHandler.Handle(command);
			});
		}

		public async Task UpdateCircuitSettings(Guid circuitId, List<ConfigurationSetting> settings)
		{
			// Sends every setting's unit and current value. Duplicate (SettingType, Index) pairs
			// make this throw.
			var settingsDictionary = settings.ToDictionary((o) => { return (o.SettingType, o.Index); }, (o) => { return new Domain.ValueObjects.UnitValue(o.Unit, o.Value); });

            // A setting is dirty when its value differs from the requested value. For example,
            // Value 10 with RequestedValue 12 is included, and 10 with 10 is not.
            var dirtySettings = settings.Where(o => o.Value != o.RequestedValue).Select(s => (s.SettingType, s.Index))
                .ToHashSet();

			var command = new UpdateCircuitSettingsCommand(circuitId, settingsDictionary, dirtySettings, false);

			await Task.Run(() =>
			{
				_updateCircuitSettingsCommandHandler.Handle(command);
			});
		}

        public async Task<Dictionary<string, List<string>>> ValidateCircuitSettings(Guid circuitId, List<ConfigurationSetting> settings)
        {
            Dictionary<string, List<string>> validationErrors = new Dictionary<string, List<string>>();


            // Only one validation runs at a time. A call made during another one returns at once
            // with an empty dictionary, as if there were no errors.
            lock (_validationLock)
            {
                if (_currentlyValidating)
                {
                    return validationErrors;
                }

                _currentlyValidating = true;
            }

            try
			{
                var settingsDictionary = settings.ToDictionary((o) => { return (o.SettingType, o.Index); }, (o) => { return new Domain.ValueObjects.UnitValue(o.Unit, o.Value); });

                var dirtySettings = settings.Where(o => o.Value != o.RequestedValue).Select(s => (s.SettingType, s.Index))
                    .ToHashSet();

                var command = new UpdateCircuitSettingsCommand(circuitId, settingsDictionary, dirtySettings, true);

                // Any exception other than TraceNetCloudValidationException propagates to the
                // caller after the finally block has run.
                await Task.Run(() =>
                {
                    _updateCircuitSettingsCommandHandler.Handle(command);
                });

                _invalidSettings = false;
            }
			catch (TraceNetCloudValidationException ex)
			{
                _invalidSettings = true;
                // Each non-null Data entry becomes a message under its setting type, so several
                // messages for one setting end up in one list.
                foreach (var key in ex.Data.Keys)
				{
                    if (ex.Data[key] != null)
                    {
						string sanitizedKey = ParseErrorKey(key.ToString());
                        if(!validationErrors.ContainsKey(sanitizedKey))
						{
							validationErrors.Add(sanitizedKey, new List<string>());
						}
						validationErrors[sanitizedKey].Add(ex.Data[key].ToString());
					}
                }
            }
            finally
            {
				_currentlyValidating = false;
				// Listeners get the outcome after both success and validation failure; true means
				// the last validation found errors.
				SettingsValidationUpdated?.Invoke(_invalidSettings);
			}

            return validationErrors;
        }

        /// <summary>
        /// Splits the key on dots and returns the first part that is a loaded setting type, or else
        /// the whole key. For example, "A.B" returns "B" when only B is loaded.
        /// </summary>
        public string ParseErrorKey(string settingTypeKey)
        {
            var strings = settingTypeKey.Split(".");

            foreach(var str in strings)
            {
                if(_settings.Any(pair => pair.Key.SettingType == str))
                {
                    return str;
                }
            }
            
            return settingTypeKey;
        }

		/// <summary>
		/// Handlers are added and never removed, so InvokeRefresh calls every handler registered so
		/// far.
		/// </summary>
		public void SetDataUpdatedAction(Action actionMethod)
		{
			DataUpdated += actionMethod;
		}

		public void InvokeRefresh()
		{
			DataUpdated?.Invoke();
		}

		public void Update(SettingChangeMessage message)
        {
	        // Messages for other devices are ignored.
	        if (_deviceId != message.DeviceId)
	        {
		        return;
	        }
            
            if (_settings?.TryGetValue((message.SettingType, (byte)message.DeviceIndex), out var updatedSetting) ?? false)
            {
                // An unchanged message returns early, so listeners are not notified again.
                if (updatedSetting.Unit == message.Unit && updatedSetting.Value == message.CurrentValue && updatedSetting.RequestedValue == message.RequestedValue)
                {
                    return;
                }
                
                updatedSetting.Unit = message.Unit;
		        updatedSetting.Value = message.CurrentValue;
	            updatedSetting.RequestedValue = message.RequestedValue;
                // The listener receives the same object held in the settings list.
                SettingUpdated?.Invoke(updatedSetting);
            }
        }

        /// <summary>
        /// Because this class lists IDisposable itself, disposing through that interface reaches
        /// this method.
        /// </summary>
        public new void Dispose()
        {
            // The base class is disposed before the hub registration is removed.
            base.Dispose();
            _settingEventHub.UnregisterObserver(this);
        }

		public async Task ChangeCircuitLockoutTagOutState(Guid circuitId, LockoutTagOutValue newState)
        {
            var command = new ChangeCircuitLockoutTagOutCommand(circuitId, newState);

            // The command runs on the thread pool; its exceptions reach the caller through the
            // await.
            await Task.Run(() =>
            {
                _changeCircuitLockoutTagOutCommandHandler.Handle(command);
            });
        }
    }
}
