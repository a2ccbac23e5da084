/*
 * Get-only request to move a network device, named by Guid, to a location. LocationId is nullable,
 * so the request may carry no target location.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands
{
    public class RelocateNetworkDeviceCommand : ICommand
    {
        public Guid NetworkDeviceId { get; }
        public Guid? LocationId { get; }


        public RelocateNetworkDeviceCommand(Guid networkDeviceId, Guid? locationId)
        {
            NetworkDeviceId = networkDeviceId;
            LocationId = locationId;
        }
    }
}
