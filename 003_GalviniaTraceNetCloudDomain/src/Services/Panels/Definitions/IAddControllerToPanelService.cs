/*
 * Declares adding a controller to a panel, with both given by Guid.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
    public interface IAddControllerToPanelService
    {
	    void AddController(Guid panelId, Guid controllerId);
    }
}
