/*
 * Handles a DeleteDcmFromGenesisPanelCommand by passing only its DCM ID to the injected delete
 * service. Unlike the add handlers it keeps no logger, and it uses the shared dependencies only
 * for the base class constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels;

public class DeleteDcmFromGenesisPanelCommandHandler : TransactedCommandHandlerBase<DeleteDcmFromGenesisPanelCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly IDeleteDcmFromGenesisPanelService _deleteDcmFromGenesisPanelService;
	
	/* CONSTRUCTORS
	 *****************************************************/

	public DeleteDcmFromGenesisPanelCommandHandler
	(
		IDeleteDcmFromGenesisPanelService deleteDcmFromGenesisPanelService,
		ITransactedCommandHandlerDependencies baseDependencies
	) 
	: base(baseDependencies)
	{
		_deleteDcmFromGenesisPanelService = deleteDcmFromGenesisPanelService;
	}

	/* METHODS
	 *****************************************************/
	
	protected override void HandleInternal(DeleteDcmFromGenesisPanelCommand command)
	{
		// The command carries no panel ID, so the DCM ID is the only value the service receives.
		_deleteDcmFromGenesisPanelService.DeleteDcm(command.DcmId);
	}
}
