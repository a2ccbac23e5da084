/*
 * Handles an UpdateNetworkDeviceSettingsCommand by passing its device Guid and its typed remote
 * settings to the injected update service. It keeps no logger; the shared handler dependencies go
 * only to the base class constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices;

public class UpdateNetworkDeviceSettingsCommandHandler : TransactedCommandHandlerBase<UpdateNetworkDeviceSettingsCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly IUpdateNetworkDeviceSettingsService _updateNetworkDeviceSettingsService;

	/* CONSTRUCTORS
	 *****************************************************/

	public UpdateNetworkDeviceSettingsCommandHandler(
		IUpdateNetworkDeviceSettingsService updateNetworkDeviceSettingsService,
		ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
	{
		_updateNetworkDeviceSettingsService = updateNetworkDeviceSettingsService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(UpdateNetworkDeviceSettingsCommand command)
	{
		// Only NetworkDeviceId and RemoteSettings are passed; the command's Settings dictionary of
		// names without an enum match is not sent to the service.
		_updateNetworkDeviceSettingsService.UpdateSettings(command.NetworkDeviceId, command.RemoteSettings);
	}
}
