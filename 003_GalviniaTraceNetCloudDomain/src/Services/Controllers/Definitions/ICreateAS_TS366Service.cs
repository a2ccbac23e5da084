/*
 * Declares CreateController from a caller-chosen controller id, an optional panel id, a network
 * device id, a name and an address. The nullable starting circuit number has no default, so it
 * must always be passed.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateAS_TS366Service
    {
        void CreateController(
            Guid controllerId,
            Guid? panelId,
            Guid networkDeviceId,
            string controllerName,
            int address,
            int? startingCircuitNumber);
    }
}
