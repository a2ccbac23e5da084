/*
 * Get-only request pairing a numeric ISO ID with a new name; both are stored unchecked and
 * forwarded by UpdateIsoCommandHandler to the update service.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Isos.Commands;

public class UpdateIsoCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public long IsoId { get; }
	public string IsoName { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public UpdateIsoCommand(long isoId, string isoName)
	{
		IsoId = isoId;
		IsoName = isoName;
	}
}
