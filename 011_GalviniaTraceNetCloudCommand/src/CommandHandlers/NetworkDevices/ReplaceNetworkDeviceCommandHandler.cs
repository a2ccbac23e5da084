/*
 * Forwards a replacement request to the Bonefish replacement service, made of the existing
 * device's internal id and a new external id. The command is named for network devices in general,
 * but the only service this handler calls is the Bonefish one.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices
{
    public class ReplaceNetworkDeviceCommandHandler : TransactedCommandHandlerBase<ReplaceNetworkDeviceCommand>
    {
        private readonly IReplaceBonefishService _replaceBonefishService;

        public ReplaceNetworkDeviceCommandHandler(IReplaceBonefishService replaceBonefishService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
        {
            _replaceBonefishService = replaceBonefishService;
        }

        protected override void HandleInternal(ReplaceNetworkDeviceCommand command)
        {
            // The existing device is named by its internal Guid and its replacement by an external
            // id, so the two arguments are of different kinds.
            _replaceBonefishService.Replace(command.NetworkDeviceId, command.NewExternalId);
        }
    }
}
