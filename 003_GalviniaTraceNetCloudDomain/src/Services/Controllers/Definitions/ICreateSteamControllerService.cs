/*
 * Declares CreateController with an optional panel id, an address, and a starting circuit number
 * that defaults to null.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateSteamControllerService
    {
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName,
            int address, int? startingCircuitNumber = null);
    }
}
