/*
 * Declares CreateController for a DCM, where startingCircuitNumber defaults to null and
 * createCircuits defaults to true.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateDCMService
    {
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName,
            int address, int? startingCircuitNumber = null, bool createCircuits = true);
    }
}
