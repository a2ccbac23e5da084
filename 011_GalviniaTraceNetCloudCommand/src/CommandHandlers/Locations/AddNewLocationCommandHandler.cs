/*
 * Handles an AddNewLocationCommand by passing its location ID and name to the injected
 * create-location service. It keeps no logger; the shared dependencies go only to the base class
 * constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Locations.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Locations;

public class AddNewLocationCommandHandler : TransactedCommandHandlerBase<AddNewLocationCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly ICreateLocationService _createLocationService;

	/* CONSTRUCTORS
	 *****************************************************/

	public AddNewLocationCommandHandler(
		ICreateLocationService createLocationService,
		ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
	{
		// The service is the handler's only dependency of its own; the location ID comes from the
		// command, so the caller sets the new location's identity.
		_createLocationService = createLocationService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(AddNewLocationCommand command)
	{
		// Note: LogHelper has been omitted by intent as nothing of value is logged.

		_createLocationService.CreateLocation(command.LocationId, command.LocationName);
	}
}
