/*
 * Get-only request identifying the location to delete by its Guid, forwarded unchanged by
 * DeleteLocationCommandHandler to the delete-location service.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Locations.Commands;

public class DeleteLocationCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public Guid LocationId { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public DeleteLocationCommand(Guid locationId)
	{
		LocationId = locationId;
	}
}
