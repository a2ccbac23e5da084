/*
 * Handles an AddIsoCommand by logging the device ID and then asking the injected ISO service to
 * create an ISO from the device ID, name, path and image stream. The logger comes from the shared
 * handler dependencies, which are also passed to the base class.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Isos.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Isos;

public class AddIsoCommandHandler : TransactedCommandHandlerBase<AddIsoCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly ILogHelper _logHelper;
	private readonly IAddIsoService _addIsoService;

	/* CONSTRUCTORS
	 *****************************************************/

	public AddIsoCommandHandler(
		IAddIsoService addIsoService,
		ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
	{
		_logHelper = dependencies.LogHelper;
		_addIsoService = addIsoService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(AddIsoCommand command)
	{
		_logHelper.Log($"[AddIsoCommand] DeviceId: {command.DeviceId}");

		// The stream is passed on as received; this handler neither reads nor disposes it, so its
		// position and lifetime stay as the caller left them.
		_addIsoService.CreateNewIso(
			command.DeviceId,
			command.IsoName,
			command.IsoPath,
			command.IsoImageStream);
	}
}
