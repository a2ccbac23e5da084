/*
 * Handles a SetDeviceFirmwareVersionCommand by passing the device's external ID and version string
 * to the injected service. It keeps no logger; the shared handler dependencies are handed only to
 * the base class constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices;

public class SetDeviceFirmwareVersionCommandHandler : TransactedCommandHandlerBase<SetDeviceFirmwareVersionCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly ISetDeviceFirmwareVersionService _setDeviceFirmwareVersionService;

	/* CONSTRUCTORS
	 *****************************************************/

	public SetDeviceFirmwareVersionCommandHandler(
		ISetDeviceFirmwareVersionService setDeviceFirmwareVersionService,
		ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
	{
		_setDeviceFirmwareVersionService = setDeviceFirmwareVersionService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(SetDeviceFirmwareVersionCommand command)
	{
		// Both values are forwarded as given; the device is named by external ID, and the version
		// string is not parsed or checked here.
		_setDeviceFirmwareVersionService.SetDeviceFirmwareVersion(command.ExternalId, command.FirmwareVersion);
	}
}
