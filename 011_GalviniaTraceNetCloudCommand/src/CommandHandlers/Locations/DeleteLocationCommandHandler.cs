/*
 * Handles a DeleteLocationCommand by passing its location Guid to the injected delete-location
 * service. It keeps no logger, and the shared handler dependencies are used only for the base
 * class constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Locations.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Locations;

public class DeleteLocationCommandHandler : TransactedCommandHandlerBase<DeleteLocationCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly IDeleteLocationService _deleteLocationService;

	/* CONSTRUCTORS
	 *****************************************************/

	public DeleteLocationCommandHandler(
		IDeleteLocationService deleteLocationService,
		ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
	{
		// The service is stored once here and is the only state this handler holds.
		_deleteLocationService = deleteLocationService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(DeleteLocationCommand command)
	{
		// Note: LogHelper has been omitted by intent as nothing of value is logged.

		_deleteLocationService.DeleteLocation(command.LocationId);
	}
}
