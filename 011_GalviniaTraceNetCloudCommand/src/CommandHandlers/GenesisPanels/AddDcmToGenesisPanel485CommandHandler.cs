/*
 * Handles an AddDcm485ToGenesisPanel485Command by writing a trace line with the panel ID and
 * address, then passing the DCM ID, panel ID and address to the injected add-DCM service. The
 * logger is read from the shared handler dependencies, which also go to the base class
 * constructor, so no separate logger is injected.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels;

public class AddDcmToGenesisPanel485CommandHandler : TransactedCommandHandlerBase<AddDcm485ToGenesisPanel485Command>
{
	private IAddDcmToGenesisPanelService _addDcmToGenesisPanelService;

	/* FIELDS
	 *****************************************************/

	private readonly ILogHelper _logHelper;
	/* CONSTRUCTORS
	 *****************************************************/

	public AddDcmToGenesisPanel485CommandHandler(
		IAddDcmToGenesisPanelService AddDcmToGenesisPanelService,
		ITransactedCommandHandlerDependencies BaseDependencies) : base(BaseDependencies)
	{
		_addDcmToGenesisPanelService = AddDcmToGenesisPanelService;
		_logHelper = BaseDependencies.LogHelper;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(AddDcm485ToGenesisPanel485Command command)
	{
		_logHelper.LogTrace(
			$"Adding DCM to panel with ID {command.GenesisPanel485Id} at address {command.Address}.");

		// The service takes the DCM ID first, then the panel ID, then the address; this command's
		// Dcm485Id and GenesisPanel485Id fill those first two slots.
		_addDcmToGenesisPanelService.AddDcm(
			command.Dcm485Id,
			command.GenesisPanel485Id,
			command.Address);
	}
}
