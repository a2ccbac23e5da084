/*
 * Request pairing a network device Guid with a new external ID; it has no constructor, so both
 * properties keep their defaults unless set.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands
{
    public class ReplaceNetworkDeviceCommand : ICommand
    {
        public Guid NetworkDeviceId { get; set; }
        public string NewExternalId { get; set; }
    }
}
