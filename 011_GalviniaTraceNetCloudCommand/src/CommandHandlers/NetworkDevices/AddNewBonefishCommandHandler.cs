/*
 * Creates a Bonefish network device record by passing the command's ids, name and location
 * straight to the device-creation service. The handler holds no state beyond that service. Any
 * checks and storage happen inside CreateBonefish, and the base class built from the shared
 * dependencies supplies the surrounding command handling.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices
{
    public class AddNewBonefishCommandHandler : TransactedCommandHandlerBase<AddNewBonefishCommand>
    {
        /// <summary>
        /// The Swordfish handler uses this same creation service interface.
        /// </summary>
        private readonly ICreateNetworkDeviceService _createNetworkDeviceService;

        public AddNewBonefishCommandHandler(
            ICreateNetworkDeviceService createNetworkDeviceService,
            ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
        {
            _createNetworkDeviceService = createNetworkDeviceService;
        }

        protected override void HandleInternal(AddNewBonefishCommand command)
        {
            // The arguments go in the order device id, external id, name, location, each taken
            // unchanged from the command.
            _createNetworkDeviceService.CreateBonefish(command.BonefishId, command.ExternalId, command.Name, command.LocationId);
        }
    }
}
