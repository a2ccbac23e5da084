/*
 * Handles a RenameLocationCommand by passing its location Guid and new name to the injected rename
 * service. It keeps no logger; the shared handler dependencies are handed only to the base class
 * constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Locations.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Locations;

public class RenameLocationCommandHandler : TransactedCommandHandlerBase<RenameLocationCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly IRenameLocationService _renameLocationService;

	/* CONSTRUCTORS
	 *****************************************************/

	public RenameLocationCommandHandler(
		IRenameLocationService renameLocationService,
		ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
	{
		// The service is stored once here and is the only state this handler holds; the new name
		// reaches it unchecked.
		_renameLocationService = renameLocationService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(RenameLocationCommand command)
	{
		// Note: LogHelper has been omitted by intent as nothing of value is logged.

		_renameLocationService.RenameLocation(command.LocationId, command.NewLocationName);
	}
}
