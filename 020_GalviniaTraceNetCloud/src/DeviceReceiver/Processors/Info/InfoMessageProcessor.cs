/*
 * Dispatches info messages to specialised processors. It chooses by the kind of device the
 * external id names and by which settings enum the Properties text parses as. Network devices,
 * controllers, circuits and sensors are tried in that order, and the first matching kind ends the
 * dispatch. Controllers split further into card add and remove events, panel settings for one
 * context id, controller settings and installed-device registration. Messages whose Properties
 * does not parse for the matching kind are not forwarded to a settings processor.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Processors.Info;

public class InfoMessageProcessor : IInfoMessageProcessor
{           
	private readonly ILogHelper _logHelper;
	private readonly INetworkDeviceInfoMessageProcessor _networkDeviceInfoMessageProcessor;
	private readonly INetworkDeviceSettingsMessageProcessor _networkDeviceSettingsMessageProcessor;
	private readonly IPanelSettingsMessageProcessor _panelSettingsMessageProcessor;
	private readonly IControllerSettingsMessageProcessor _controllerSettingsMessageProcessor;
	private readonly ICircuitSettingsMessageProcessor _circuitSettingsMessageProcessor;
	private readonly ISensorSettingsMessageProcessor _sensorSettingsMessageProcessor;
	private readonly IInstalledDeviceInfoMessageProcessor _installedDeviceInfoMessageProcessor;
	private readonly IT2000CardRemovedMessageProcessor _it2000CardRemovedMessageProcessor;
	private readonly IT2000CardAddedMessageProcessor _it2000CardAddedMessageProcessor;
	
	public InfoMessageProcessor(
		ILogHelper logHelper,
		INetworkDeviceInfoMessageProcessor networkDeviceInfoMessageProcessor,
		INetworkDeviceSettingsMessageProcessor networkDeviceSettingsMessageProcessor,
		IPanelSettingsMessageProcessor panelSettingsMessageProcessor,
		IControllerSettingsMessageProcessor controllerSettingsMessageProcessor,
		ICircuitSettingsMessageProcessor circuitSettingsMessageProcessor,
		ISensorSettingsMessageProcessor sensorSettingsMessageProcessor,
		IInstalledDeviceInfoMessageProcessor installedDeviceInfoMessageProcessor,
		IT2000CardRemovedMessageProcessor it2000CardRemovedMessageProcessor,
		IT2000CardAddedMessageProcessor it2000CardAddedMessageProcessor)
	{
		_logHelper = logHelper;
		_networkDeviceInfoMessageProcessor = networkDeviceInfoMessageProcessor;
		_networkDeviceSettingsMessageProcessor = networkDeviceSettingsMessageProcessor;
		_panelSettingsMessageProcessor = panelSettingsMessageProcessor;
		_controllerSettingsMessageProcessor = controllerSettingsMessageProcessor;
		_circuitSettingsMessageProcessor = circuitSettingsMessageProcessor;
		_sensorSettingsMessageProcessor = sensorSettingsMessageProcessor;
		_installedDeviceInfoMessageProcessor = installedDeviceInfoMessageProcessor;
		_it2000CardRemovedMessageProcessor = it2000CardRemovedMessageProcessor;
		_it2000CardAddedMessageProcessor = it2000CardAddedMessageProcessor;
	}
			
	public void ProcessMessage(EmbryxMessage message)
	{
		// Null or empty Properties means there is nothing to dispatch; every later branch relies
		// on it being set.
		if (string.IsNullOrEmpty(message.Properties))
		{
			// This isn't an info message...
			return;
		}
		var embryxId = new EmbryxId(message.ExternalId);
		// Dots and slashes are removed so the text can match enum member names, and every TryParse
		// below ignores case; for example "a.b/c" becomes "abc".
		var type = message.Properties.RemoveChars(new[] {'.', '/'});

		if (embryxId.IsNetworkDevice())
		{
			// The network-device info processor sees every network-device message, whatever its
			// Properties; only parsable settings also go to the settings processor.
			_networkDeviceInfoMessageProcessor.ProcessMessage(message);
			if (Enum.TryParse(type, true, out EmbryxNetworkDeviceSetting _))
			{
				_networkDeviceSettingsMessageProcessor.ProcessMessage(message);
			}
			return;
		}
		
		if (embryxId.IsController())
		{
			// These card cases compare the raw Properties exactly and case-sensitively, before any
			// stripping or enum parsing.
			switch (message.Properties)
			{
				case "removeCard":
					_it2000CardRemovedMessageProcessor.ProcessMessage(message);
					return;
				case "addCard":
					_it2000CardAddedMessageProcessor.ProcessMessage(message);
					return;
			}

			// ContextId is parsed as hexadecimal, so the text "13" selects the panel branch; a
			// ContextId that is not hex text makes int.Parse throw, and nothing here catches it.
			if (int.Parse(embryxId.ContextId, System.Globalization.NumberStyles.HexNumber) == 0x13)
			{
				// Panel id
				if (Enum.TryParse(type, true, out EmbryxPanelSetting _))
				{
					_panelSettingsMessageProcessor.ProcessMessage(message);
				}
				return;
			}
			
			// When parsing fails, controllerSetting holds the enum's default value, which the
			// check below still compares against InstalledDevice.
			if (Enum.TryParse(type, true, out EmbryxControllerSetting controllerSetting))
			{
				_controllerSettingsMessageProcessor.ProcessMessage(message);
			}

			// An InstalledDevice info is first handled as a controller setting and then passed on
			// for circuit registration.
			if (controllerSetting == EmbryxControllerSetting.InstalledDevice)
			{
				_installedDeviceInfoMessageProcessor.ProcessMessage(message);
				return;
			}
			
			return;
		}

		if (embryxId.IsCircuit())
		{
			// Circuit messages whose Properties is not a circuit setting end here without being
			// forwarded.
			if (Enum.TryParse(type, true, out EmbryxCircuitSetting _))
			{
				_circuitSettingsMessageProcessor.ProcessMessage(message);
			}

			return;
		}

		if (embryxId.IsSensor())
		{
			// Sensor messages go on only when Properties parses as a sensor setting; ids matching
			// no device kind fall through without any action.
			if (Enum.TryParse(type, true, out EmbryxSensorSetting _))
			{
				_sensorSettingsMessageProcessor.ProcessMessage(message);
			}
 		}
	}
}
