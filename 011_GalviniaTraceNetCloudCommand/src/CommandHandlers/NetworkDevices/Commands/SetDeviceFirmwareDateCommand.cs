/*
 * Get-only request giving a device's external ID and a firmware timestamp; as a DateTimeOffset the
 * value keeps its offset, and SetDeviceFirmwareDateCommandHandler forwards both to the service.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class SetDeviceFirmwareDateCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public string ExternalId { get; }
	public DateTimeOffset TimeStamp { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public SetDeviceFirmwareDateCommand(string externalId, DateTimeOffset timeStamp)
	{
		ExternalId = externalId;
		TimeStamp = timeStamp;
	}
}
