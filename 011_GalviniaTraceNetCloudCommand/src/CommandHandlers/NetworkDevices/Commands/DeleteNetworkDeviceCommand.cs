/*
 * Get-only request naming the network device to delete by its Guid, which is set once through the
 * constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands
{
    public class DeleteNetworkDeviceCommand : ICommand
    {
        public Guid NetworkDeviceId { get; }

        public DeleteNetworkDeviceCommand(Guid networkDeviceId)
        {
            NetworkDeviceId = networkDeviceId;
        }        
    }
}
