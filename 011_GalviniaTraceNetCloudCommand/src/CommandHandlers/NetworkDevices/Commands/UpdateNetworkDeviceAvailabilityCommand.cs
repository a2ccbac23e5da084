/*
 * Request marking the device with a given external ID as available or not; both properties are
 * settable and there is no constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands
{
    public class UpdateNetworkDeviceAvailabilityCommand : ICommand
    {
        public string ExternalId { get; set; }
        public bool IsAvailable { get; set; }
    }
}
