/*
 * Get-only request pairing a device's external ID with a firmware version held as a free-form
 * string, with no format check; SetDeviceFirmwareVersionCommandHandler forwards both unchanged.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class SetDeviceFirmwareVersionCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public string ExternalId { get; }
	public string FirmwareVersion { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public SetDeviceFirmwareVersionCommand(string externalId, string firmwareVersion)
	{
		ExternalId = externalId;
		FirmwareVersion = firmwareVersion;
	}
}
