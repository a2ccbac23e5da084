/*
 * Handles an AddDcmToGenesisPanelCommand by writing a trace line with the panel ID and address,
 * then passing the DCM ID, panel ID and address to the injected add-DCM service. The logger is
 * read from the shared handler dependencies, which are also handed to the base class constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels;

public class AddDcmToGenesisPanelCommandHandler : TransactedCommandHandlerBase<AddDcmToGenesisPanelCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly IAddDcmToGenesisPanelService _addDcmToGenesisPanelService;
	private readonly ILogHelper _logHelper;

	/* CONSTRUCTORS
	 *****************************************************/

	public AddDcmToGenesisPanelCommandHandler(
		IAddDcmToGenesisPanelService addDcmToGenesisPanelService,
		ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
	{
		_addDcmToGenesisPanelService = addDcmToGenesisPanelService;
		_logHelper = baseDependencies.LogHelper;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(AddDcmToGenesisPanelCommand command)
	{
		_logHelper.LogTrace(
			$"Adding DCM to panel with ID {command.GenesisPanelId} at address {command.Address}.");

		// This handler uses the same service and argument order as the 485 handler; only the
		// command type and its property names differ.
		_addDcmToGenesisPanelService.AddDcm(
			command.DcmId,
			command.GenesisPanelId,
			command.Address);
	}
}
