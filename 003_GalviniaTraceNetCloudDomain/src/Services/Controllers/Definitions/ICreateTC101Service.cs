/*
 * Declares CreateController whose nullable startingCircuitNumber has no default, so every caller
 * must pass it, even if only as null.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateTC101Service
    {
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName,
            int address, int? startingCircuitNumber);
    }
}
