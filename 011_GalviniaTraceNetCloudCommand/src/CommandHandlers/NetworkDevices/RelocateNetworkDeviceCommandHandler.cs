/*
 * Moves a network device to another location by passing the device id and the target location id
 * from the command to the relocation service. The handler holds only that service. Any checks on
 * either id happen inside RelocateNetworkDevice.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices
{
    public class RelocateNetworkDeviceCommandHandler : TransactedCommandHandlerBase<RelocateNetworkDeviceCommand>
    {
        private readonly IRelocateNetworkDeviceService _relocateNetworkDeviceService;

        public RelocateNetworkDeviceCommandHandler(
            IRelocateNetworkDeviceService relocateNetworkDeviceService,
            ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
        {
            _relocateNetworkDeviceService = relocateNetworkDeviceService;
        }

        protected override void HandleInternal(RelocateNetworkDeviceCommand command)
        {
            // The device id comes first and the location id second, both unchanged from the
            // command.
            _relocateNetworkDeviceService.RelocateNetworkDevice(command.NetworkDeviceId, command.LocationId);
        }
    }
}
