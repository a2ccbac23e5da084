/*
 * Throws a validation exception when the panel is null, has no network device id, or names a
 * device the repository reports missing; returning normally means the panel passed.
 */
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Domain.Validation.Bridge
{
    public class BridgeValidator : IBridgeValidator
    {
        private readonly INetworkDeviceRepository _networkDeviceRepository;

        public BridgeValidator(INetworkDeviceRepository networkDeviceRepository)
        {
            _networkDeviceRepository = networkDeviceRepository;
        }

        public void CanAddPanelToBridge(Entities.Configuration.Panels.PanelBase panel)
        {
            if (panel == null)
            {
                throw new TraceNetCloudValidationException("Panel not found");
            }

            if (!panel.NetworkDeviceId.HasValue)
            {
                throw new TraceNetCloudValidationException("Bridge not found");
            }

            // Reached only when HasValue is true, so reading Value cannot throw; a missing id and
            // an unknown id both give the same message.
            if (!_networkDeviceRepository.Exists(panel.NetworkDeviceId.Value))
            {
                throw new TraceNetCloudValidationException("Bridge not found");
            }
        }
    }
}
