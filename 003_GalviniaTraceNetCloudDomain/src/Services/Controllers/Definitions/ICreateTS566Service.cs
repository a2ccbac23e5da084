/*
 * Declares CreateController whose nullable startingCircuitNumber has no default, so every caller
 * supplies it.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateTS566Service
    {
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName,
            int address, int? startingCircuitNumber);
    }
}
