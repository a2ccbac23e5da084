/*
 * Get-only request to register a Bonefish device with its own Guid, an external ID and a name.
 * LocationId is nullable, so the request can carry no location.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class AddNewBonefishCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public Guid BonefishId { get; }
	public string ExternalId { get; }
	public string Name { get; }
	public Guid? LocationId { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public AddNewBonefishCommand(Guid bonefishId, string externalId, string name, Guid? locationId)
	{
		BonefishId = bonefishId;
		ExternalId = externalId;
		Name = name;
		LocationId = locationId;
	}
}
