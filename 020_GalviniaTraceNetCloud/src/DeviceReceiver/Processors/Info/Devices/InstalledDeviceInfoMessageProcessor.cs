/*
 * Marks circuits as registered when a T2000 controller echoes an InstalledDevice info. The
 * controller's external id and the message's device index give the circuit's external id. The id
 * cache maps that external id to one or more circuit ids, and each one's cached registration
 * status gates the work. For each circuit still in an updatable state, it runs the registration
 * command and updates the cache, then may add a disabled power-state setting, sends a
 * serial-number setting through the circuit settings processor and refreshes the T2000 maps. Any
 * exception is logged and not rethrown.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Processors.Info.Devices;

public class InstalledDeviceInfoMessageProcessor : IInstalledDeviceInfoMessageProcessor
{
	private readonly ILogHelper _logHelper;
	private readonly IDeviceIdCache _deviceIdCache;
	private readonly IDeviceRegistrationCache _deviceRegistrationCache;
	private readonly ICommandHandler<UpdateCircuitRegistrationStatusCommand> _updateCircuitRegistrationStatusCommandHandler;
	private readonly ICommandHandler<AddCircuitSettingCommand> _addCircuitSettingCommandHandler;
	private readonly IEmbryxMessageSubmitter _embryxMessageSubmitter;
	private readonly IT2000Mapper _t2000Mapper;
	private readonly ICircuitSettingsMessageProcessor _circuitSettingsMessageProcessor;
	
	/// <summary>
	/// Statuses from which an InstalledDevice echo may move a circuit to Registered; any status not
	/// listed, Registered included, makes the loop skip that circuit.
	/// </summary>
	private static readonly HashSet<DeviceRegistrationStatus> UpdatableStates = new()
		{
			DeviceRegistrationStatus.NotRegistered,
			DeviceRegistrationStatus.Pending,
			DeviceRegistrationStatus.Failed,
		};

	/// <summary>
	/// Compared as a string against the parent id's ContextId, ignoring case; messages with any
	/// other context id are dropped.
	/// </summary>
	private const string T2000ContextId = "12";
	
	public InstalledDeviceInfoMessageProcessor(
		ILogHelper logHelper,
		IDeviceIdCache deviceIdCache,
		IDeviceRegistrationCache deviceRegistrationCache,
		ICommandHandler<UpdateCircuitRegistrationStatusCommand> updateCircuitRegistrationStatusCommandHandler,
		ICommandHandler<AddCircuitSettingCommand> addCircuitSettingCommandHandler,
		IEmbryxMessageSubmitter embryxMessageSubmitter,
		IT2000Mapper t2000Mapper,
		ICircuitSettingsMessageProcessor circuitSettingsMessageProcessor)
	{
		_logHelper = logHelper;
		_deviceIdCache = deviceIdCache;
		_deviceRegistrationCache = deviceRegistrationCache;
		_updateCircuitRegistrationStatusCommandHandler = updateCircuitRegistrationStatusCommandHandler;
		_addCircuitSettingCommandHandler = addCircuitSettingCommandHandler;
		_embryxMessageSubmitter = embryxMessageSubmitter;
		_t2000Mapper = t2000Mapper;
		_circuitSettingsMessageProcessor = circuitSettingsMessageProcessor;
	}
	
	public void ProcessMessage(EmbryxMessage message)
	{
		if (message.Properties.Equals(EmbryxControllerSetting.InstalledDevice.ToString(), 
				StringComparison.InvariantCultureIgnoreCase))
		{
			ProcessInstalledDeviceMessage(message);
		}
	}

	private void ProcessInstalledDeviceMessage(EmbryxMessage message)
	{
		try
		{
			var registeredParentId = new EmbryxId(message.ExternalId);

			// Besides the property check, the message must come from a controller id with the
			// T2000 context and carry a nonzero device index, the index being what turns the
			// controller id into a circuit id below.
			if (!EmbryxControllerSetting.InstalledDevice.ToString().Equals(message.Properties, StringComparison.InvariantCultureIgnoreCase) ||
			    !T2000ContextId.Equals(registeredParentId.ContextId, StringComparison.InvariantCultureIgnoreCase) ||
			    message.DeviceIndex == 0 ||
			    !registeredParentId.IsController())
			{
				return;
			}
			
			var installingCircuitId = registeredParentId.ToCircuitId(message.DeviceIndex);
				
			// Get the device id from the cache
			var circuitIds = _deviceIdCache.GetDeviceIds(installingCircuitId.ExternalId);

			// The cache may return several ids for one external id; each is checked and cached on
			// its own, but the command and the settings below are keyed by the shared external id.
			foreach (var circuitId in circuitIds)
			{
				// Get the device registration status from the cache
				if (!_deviceRegistrationCache.TryGetDeviceRegistration(circuitId, out var registrationStatus))
				{
					// The hive AND the parent update can't both happen before the circuit is registered.
					// Since this is the hive echo, we don't need to do anything...we'll do the work when
					// the parent id eventually echoes back
					continue;
				}

				if (!UpdatableStates.Contains(registrationStatus))
				{
					// Don't process devices that are registered.
					// Any infos *after* RegistrationCompleted will fall through here.
					continue;
				}
						
				_updateCircuitRegistrationStatusCommandHandler.Handle(
					new UpdateCircuitRegistrationStatusCommand(
						installingCircuitId.ExternalId,
						DeviceRegistrationStatus.Registered,
						message.MessageTimeStamp));
				
				// The cache is set to Registered only after the command ran, so a failed command
				// leaves the circuit to a later echo.
				_deviceRegistrationCache.AddOrUpdateDeviceRegistration(
					circuitId,
					DeviceRegistrationStatus.Registered);
						
				// Value is read through ToString and parsed as an integer: "2" adds a PowerState
				// setting of Disabled with the message's unit, while "0", a negative or
				// non-numeric text, or a null Value adds nothing.
				if (int.TryParse(message.Value?.ToString(), out var iServerCommunications) && 
				    iServerCommunications > 0)
				{
					_addCircuitSettingCommandHandler.Handle(
						new AddCircuitSettingCommand(
							installingCircuitId.ExternalId,
							EmbryxCircuitSetting.PowerState,
							CircuitPowerStateSetting.Disabled.ToString(),
							message.Unit, 0));
				}
				
				// The message value is sent back in as a serial-number circuit setting, wrapped as
				// JSON like {"value": ...}.
				SendSerialNumberSettingMessage(installingCircuitId);

				// Runs once for each circuit moved to Registered, after that circuit's setting
				// messages.
				_t2000Mapper.UpdateMaps();
			}
		}
		catch (Exception ex)
		{
			// Circuits handled before the failure keep their command, cache and setting changes;
			// the rest of the loop is abandoned.
			_logHelper.LogException("Error processing InstalledDevice message", ex);
		}

		return;
		
		void SendSerialNumberSettingMessage(EmbryxId circuitAddress)
		{
			// Builds a circuit settings message on the incoming message's routing token and hands
			// it straight to the circuit settings processor, so it is handled synchronously within
			// this same call.
			var embryxMessage = new EmbryxMessage(message.RoutingToken,
				EmbryxObjectGroup.circuits,
				circuitAddress.ExternalId,
				EmbryxObjectGroup.settings,
				EmbryxCircuitSetting.SerialNumber.ToEmbryxString(),
				JsonConvert.SerializeObject(new { value = message.Value }),
				0);

			_circuitSettingsMessageProcessor.ProcessMessage(embryxMessage);
		}
    }
}
