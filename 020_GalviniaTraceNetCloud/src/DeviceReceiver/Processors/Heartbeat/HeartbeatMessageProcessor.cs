/*
 * Turns heartbeat messages into add-device commands. A Value of "available" adds a network device
 * or a sensor, depending on what the external id identifies. Otherwise a Properties of "ID" adds a
 * network device only. Messages matching neither test are logged as ignored, while matching
 * messages for other device kinds return silently.
 */
using System;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Processors.Heartbeat;

public class HeartbeatMessageProcessor : IHeartbeatMessageProcessor
{
	private readonly ILogHelper _logHelper;
	private readonly IIdentityGenerationService _identityGenerationService;
	private readonly ICommandHandler<AddNewBonefishCommand> _addNewNetworkDeviceCommandHandler;
	private readonly ICommandHandler<UpdateControllerRegistrationStatusCommand> _updateControllerRegistrationStatusCommandHandler;
	private readonly ICommandHandler<AddNewSensorCommand> _addNewSensorCommandHandler;

	public HeartbeatMessageProcessor(
		ILogHelper logHelper,
		IIdentityGenerationService identityGenerationService,
		ICommandHandler<AddNewBonefishCommand> addNewNetworkDeviceCommandHandler,
		ICommandHandler<UpdateControllerRegistrationStatusCommand> updateControllerRegistrationStatusCommandHandler,
		ICommandHandler<AddNewSensorCommand> addNewSensorCommandHandler)
	{
		_logHelper = logHelper;
		_identityGenerationService = identityGenerationService;
		_addNewNetworkDeviceCommandHandler = addNewNetworkDeviceCommandHandler;
		_updateControllerRegistrationStatusCommandHandler = updateControllerRegistrationStatusCommandHandler;
		_addNewSensorCommandHandler = addNewSensorCommandHandler;
	}

	public void ProcessMessage(EmbryxMessage message)
	{
		_logHelper.LogTrace("Processing heartbeat message");
		// A fresh id is generated on every call, before it is known whether any command will use
		// it; when a device is added, it becomes that device's id.
		var bonefishId = _identityGenerationService.GenerateNewGuid();
		var embryxId = new EmbryxId(message.ExternalId);
		
		// Equals on the literal is true only when Value is a string equal to "available" with the
		// same case; a null Value falls through to the Properties check.
		if ("available".Equals(message.Value))
		{
			if (embryxId.IsNetworkDevice())
			{
				_addNewNetworkDeviceCommandHandler.Handle(new AddNewBonefishCommand(bonefishId, message.ExternalId, null, null));
				return;
			}
            if (embryxId.IsSensor())
            {
	            _addNewSensorCommandHandler.Handle(new AddNewSensorCommand(bonefishId, null, message.ExternalId));
	            return;
            }

			// An available message for an id that is neither a network device nor a sensor ends
			// here without a log entry.
			return;
		}
		
		if (message.Properties == "ID")
		{
			if (embryxId.IsNetworkDevice())
			{
				_addNewNetworkDeviceCommandHandler.Handle(new AddNewBonefishCommand(bonefishId, message.ExternalId, null, null));
				return;
			}
			return;
		}

		_logHelper.Log($"Ignored message: {Environment.NewLine}{message.ToString()}");
	}
}
