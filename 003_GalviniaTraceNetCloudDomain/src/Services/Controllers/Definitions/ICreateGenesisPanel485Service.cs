using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    /// <summary>
    /// Creates a Panel 485 controller with a fixed count of circuits.
    /// </summary>
    public interface ICreateGenesisPanel485Service
    {
        /// <summary>
        /// Creates a Panel 485 controller
        /// </summary>
        /// <param name="networkDeviceId">The unique id for the parent device (network device)</param>
        /// <param name="controllerName">The name for the controller</param>
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address, int numberOfCircuits);
    }
}
