/*
 * Handles an UpdateNetworkDeviceAvailabilityCommand by passing the device's external ID and
 * availability flag to the injected service. It keeps no logger, and the shared handler
 * dependencies go only to the base class constructor.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices;

public class UpdateNetworkDeviceAvailabilityCommandHandler :
	TransactedCommandHandlerBase<UpdateNetworkDeviceAvailabilityCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly IUpdateNetworkDeviceAvailabilityService _updateNetworkDeviceAvailabilityService;

	/* CONSTRUCTORS
	 *****************************************************/

	public UpdateNetworkDeviceAvailabilityCommandHandler(
		IUpdateNetworkDeviceAvailabilityService updateNetworkDeviceAvailabilityService,
		ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
	{
		_updateNetworkDeviceAvailabilityService = updateNetworkDeviceAvailabilityService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(UpdateNetworkDeviceAvailabilityCommand command)
	{
		// The device is named by external ID rather than Guid; since the command has settable
		// properties, an unset ExternalId reaches the service as null and an unset flag as false.
		_updateNetworkDeviceAvailabilityService.UpdateNetworkDeviceAvailability(command.ExternalId, command.IsAvailable);
	}
}
