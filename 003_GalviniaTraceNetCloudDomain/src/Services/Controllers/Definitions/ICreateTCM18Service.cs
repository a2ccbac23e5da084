/*
 * Declares CreateController where startingCircuitNumber and circuitIds, an int-to-Guid map, both
 * default to null. Callers can therefore omit either one or both.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateTCM18Service
    {
        /// <summary>
        /// Creates a TCM18x controller
        /// </summary>
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName,
            int address, int? startingCircuitNumber = null, Dictionary<int, Guid> circuitIds = null);
    }
}
