/*
 * Request to restart a network device, with a settable Guid and no constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands
{
    public class NetworkDeviceRestartCommand : ICommand
    {
        public Guid NetworkDeviceId { get; set; }
    }
}
