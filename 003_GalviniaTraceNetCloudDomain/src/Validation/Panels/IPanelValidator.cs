/*
 * Declares CanAddControllerToPanel for a panel and a controller. It returns void, so it cannot
 * report a rejection through a return value.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Validation.Panels
{
    public interface IPanelValidator
    {
        void CanAddControllerToPanel(PanelBase panel, ControllerBase controller);
    }
}
