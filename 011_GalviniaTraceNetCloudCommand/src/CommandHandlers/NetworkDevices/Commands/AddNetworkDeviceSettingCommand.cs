/*
 * Get-only request to add one setting to the network device named by an external ID string, giving
 * the setting kind, its UnitValue and a byte index.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class AddNetworkDeviceSettingCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public string ExternalId { get; }
	public EmbryxNetworkDeviceSetting Setting { get; }
	public UnitValue UnitValue { get; }
	public byte Index { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public AddNetworkDeviceSettingCommand(
		string externalId,
		EmbryxNetworkDeviceSetting setting,
		UnitValue unitValue,
		byte Index)
	{
		ExternalId = externalId;
		Setting = setting;
		UnitValue = unitValue;
		// The parameter is named Index like the property, so this. is required; without it the
		// parameter would be assigned to itself and Index would stay 0.
		this.Index = Index;
	}
}
