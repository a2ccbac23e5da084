/*
 * Get-only request to register a Swordfish device with its own Guid, an external ID and a name.
 * LocationId is nullable, so the request can carry no location.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class AddNewSwordfishCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/	
	public Guid SwordfishId { get; }
	public string ExternalId { get; }
	public string Name { get; }
	public Guid? LocationId { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public AddNewSwordfishCommand(Guid swordfishId, string externalId, string name, Guid? locationId)
	{
		SwordfishId = swordfishId;
		ExternalId = externalId;
		Name = name;
		LocationId = locationId;
	}
}
