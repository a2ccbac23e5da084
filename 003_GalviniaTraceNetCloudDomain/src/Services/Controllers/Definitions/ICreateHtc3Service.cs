/*
 * Declares CreateController with an optional panel id. Type-specific options arrive as a map from
 * DeviceCreationSettings keys to object values, so the map's type does not check what each value
 * holds.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateHtc3Service
    {
        /// <summary>
        /// Creates a HTC3 controller
        /// </summary>
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, Dictionary<DeviceCreationSettings, object> creationSettings);
    }
}
