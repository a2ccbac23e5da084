/*
 * Guards adding a controller to a panel by throwing TraceNetCloudValidationException at the first
 * broken rule; returning normally means the add is allowed. The checks run in order: both objects
 * present, the panel's network device id set and known to the repository, controller type allowed,
 * and finally circuit capacity.
 */
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using System.Linq;

namespace Galvinia.TraceNetCloud.Domain.Validation.Panels;

public class PanelValidator: IPanelValidator
{
    private readonly INetworkDeviceRepository _networkDeviceRepository;

    public PanelValidator(INetworkDeviceRepository networkDeviceRepository)
    {
        _networkDeviceRepository = networkDeviceRepository;
    }
    
    public void CanAddControllerToPanel(PanelBase panel, ControllerBase controller)
    {
        
        if (panel == null)
            throw new TraceNetCloudValidationException("Panel not found");

        if (controller == null)
            throw new TraceNetCloudValidationException("Controller not found");

        // A missing id and an id the repository does not know both produce the same message.
        if(!panel.NetworkDeviceId.HasValue)
            throw new TraceNetCloudValidationException("Can't assign a Controller to a Panel without a Bonefish.");

        if(!_networkDeviceRepository.Exists(panel.NetworkDeviceId.Value))
            throw new TraceNetCloudValidationException("Can't assign a Controller to a Panel without a Bonefish.");
        
        // ECM is refused on every panel, and DCM is allowed only on a GenesisPanel. Any other
        // controller type goes on to the capacity check.
        switch (controller)
        {
            case ECM:
                throw new TraceNetCloudValidationException("This type of controller cannot be added to a Panel.");
            case DCM:
                if (!(panel is GenesisPanel))
                    throw new TraceNetCloudValidationException("This type of controller can only be added to a Genesis Panel.");
                break;
        }
        
        // The new controller's MaxCircuits is added to those already on the panel. For example, 6
        // + 4 = 10 passes when the panel maximum is 10, while 6 + 5 = 11 throws.
        if (panel.Controllers.Sum(o => o.MaxCircuits) + controller.MaxCircuits > panel.MaxCircuits)
            throw new TraceNetCloudValidationException($"Can't assign more than {panel.MaxCircuits} circuits to this Panel.");
    }
}
