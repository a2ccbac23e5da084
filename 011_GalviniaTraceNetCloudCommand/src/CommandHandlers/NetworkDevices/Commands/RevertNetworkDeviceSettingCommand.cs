/*
 * Get-only request to revert one setting of a device named by Guid, carrying the setting kind, an
 * untyped value and a unit string. RevertNetworkDeviceSettingCommandHandler passes all four to the
 * revert service in this order.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class RevertNetworkDeviceSettingCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public Guid DeviceId { get; }
	public EmbryxNetworkDeviceSetting SettingType { get; }
	public object Value { get; }
	public string Unit { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public RevertNetworkDeviceSettingCommand(
		Guid deviceId,
		EmbryxNetworkDeviceSetting settingType,
		object value,
		string unit)
	{
		DeviceId = deviceId;
		SettingType = settingType;
		Value = value;
		Unit = unit;
	}
}
