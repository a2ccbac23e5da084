using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    /// <summary>
    /// Creates an NGC UIT 2; settings arrive keyed by DeviceCreationSettings, and the panel may be
    /// null.
    /// </summary>
    public interface ICreateNGC_UIT2Service
    {
        /// <summary>
        /// Creates an NGC UIT 2 Controller
        /// </summary>
        /// <param name="networkDeviceId">The unique id for the parent device (network device)</param>
        /// <param name="controllerName">The name for the controller</param>
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, Dictionary<DeviceCreationSettings, object> creationSettings);
    }
}
