/*
 * Get-only request pairing a location Guid with its new name; the name is stored as given, without
 * null or empty checks, and RenameLocationCommandHandler forwards both.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Locations.Commands;

public class RenameLocationCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public Guid LocationId { get; }
	public string NewLocationName { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public RenameLocationCommand(Guid locationId, string newLocationName)
	{
		LocationId = locationId;
		NewLocationName = newLocationName;
	}
}
