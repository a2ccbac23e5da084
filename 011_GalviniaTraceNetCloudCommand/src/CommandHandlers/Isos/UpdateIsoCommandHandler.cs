/*
 * Handles an UpdateIsoCommand by logging the ISO ID and then passing that ID and the new name to
 * the injected update service. The logger is taken from the shared handler dependencies, which are
 * also handed to the base class.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Isos.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Isos;

public class UpdateIsoCommandHandler : TransactedCommandHandlerBase<UpdateIsoCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly ILogHelper _logHelper;
	private readonly IUpdateIsoService _updateIsoService;

	/* CONSTRUCTORS
	 *****************************************************/

	public UpdateIsoCommandHandler(
		IUpdateIsoService updateIsoService,
		ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
	{
		_logHelper = dependencies.LogHelper;
		_updateIsoService = updateIsoService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(UpdateIsoCommand command)
	{
		_logHelper.Log($"[UpdateIsoCommand] DeviceId: {command.IsoId}");

		// The name is forwarded as given; this handler performs no null, empty or length check on
		// it.
		_updateIsoService.UpdateIso(
			command.IsoId,
			command.IsoName);
	}
}
