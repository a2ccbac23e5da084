/*
 * Declares CreateController with three optional trailing arguments. singleRead defaults to false,
 * startingCircuitNumber to null, and circuitIds, an int-to-Guid map, to null.
 */
using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateTC1818Service
    {
        /// <summary>
        /// Creates a TC1818x controller
        /// </summary>
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName,
            int address, bool singleRead = false, int? startingCircuitNumber = null, Dictionary<int, Guid> circuitIds = null);
    }
}
