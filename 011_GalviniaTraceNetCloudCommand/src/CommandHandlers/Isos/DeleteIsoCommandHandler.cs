/*
 * Handles a DeleteIsoCommand by logging the command's ISO ID and then asking the injected ISO
 * delete service to remove that ISO. The logger is read from the shared handler dependencies,
 * which also go to the base class constructor.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Isos.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Isos;

public class DeleteIsoCommandHandler : TransactedCommandHandlerBase<DeleteIsoCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly ILogHelper _logHelper;
	private readonly IIsoDeleteService _isoDeleteService;

	/* CONSTRUCTORS
	 *****************************************************/

	public DeleteIsoCommandHandler(
		IIsoDeleteService isoDeleteService,
		ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
	{
		_logHelper = dependencies.LogHelper;
		_isoDeleteService = isoDeleteService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(DeleteIsoCommand command)
	{
		// The log call comes before the delete call, so it has already been made even if the
		// service then throws.
		_logHelper.Log($"[DeleteIsoCommand] DeviceId: {command.IsoId}");

		_isoDeleteService.DeleteIso(command.IsoId);
	}
}
