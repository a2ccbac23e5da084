/*
 * Handles a RevertNetworkDeviceSettingCommand by passing its device Guid, setting kind, value and
 * unit to the injected revert service. It keeps no logger; the shared handler dependencies go only
 * to the base class constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices;

public class RevertNetworkDeviceSettingCommandHandler : TransactedCommandHandlerBase<RevertNetworkDeviceSettingCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly IRevertNetworkDeviceSettingService _revertNetworkDeviceSettingService;

	/* CONSTRUCTORS
	 *****************************************************/

	public RevertNetworkDeviceSettingCommandHandler(
		IRevertNetworkDeviceSettingService revertNetworkDeviceSettingService,
		ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
	{
		_revertNetworkDeviceSettingService = revertNetworkDeviceSettingService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(RevertNetworkDeviceSettingCommand command)
	{
		// Arguments follow the command's order: device, setting kind, untyped value, unit; the
		// value is neither converted nor checked here.
		_revertNetworkDeviceSettingService.RevertSetting(
			command.DeviceId,
			command.SettingType,
			command.Value,
			command.Unit);
	}
}
