/*
 * Get-only request naming the ISO to delete by its numeric ID, which DeleteIsoCommandHandler
 * forwards to the delete service.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Isos.Commands;

public class DeleteIsoCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public long IsoId { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public DeleteIsoCommand(long isoId)
	{
		IsoId = isoId;
	}
}
