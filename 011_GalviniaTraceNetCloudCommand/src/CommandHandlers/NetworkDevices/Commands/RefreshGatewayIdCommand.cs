/*
 * Get-only request naming a device by its external ID string together with an IsRefresh flag; both
 * are stored as given, and nothing in this type interprets the flag.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class RefreshGatewayIdCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public string ExternalId { get; }
	public bool IsRefresh { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public RefreshGatewayIdCommand(string externalId, bool isRefresh)
	{
		ExternalId = externalId;
		IsRefresh = isRefresh;
	}
}
