/*
 * Handles a SetDeviceFirmwareDateCommand by passing the device's external ID and firmware
 * timestamp to the injected service. It keeps no logger; the shared handler dependencies are used
 * only by the base class constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices;

public class SetDeviceFirmwareDateCommandHandler : TransactedCommandHandlerBase<SetDeviceFirmwareDateCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly ISetDeviceFirmwareDateService _setDeviceFirmwareDateService;

	/* CONSTRUCTORS
	 *****************************************************/

	public SetDeviceFirmwareDateCommandHandler(
		ISetDeviceFirmwareDateService setDeviceFirmwareDateService,
		ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
	{
		_setDeviceFirmwareDateService = setDeviceFirmwareDateService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(SetDeviceFirmwareDateCommand command)
	{
		// The device is named by its external ID string, not a Guid, and the timestamp is passed
		// with its offset unchanged.
		_setDeviceFirmwareDateService.SetDeviceFirmwareDate(command.ExternalId, command.TimeStamp);
	}
}
