/*
 * Declares CreateController with an optional panel id and an address. The starting circuit number
 * defaults to null when a caller leaves it out.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateTC202Service
    {
        /// <summary>
        /// Creates a TC202 controller
        /// </summary>
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName,
            int address, int? startingCircuitNumber = null);
    }
}
