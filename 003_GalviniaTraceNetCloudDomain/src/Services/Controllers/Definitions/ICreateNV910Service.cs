/*
 * Declares CreateController with an optional panel id. Its options arrive as a
 * DeviceCreationSettings-to-object map, so the map's type does not check the type of any value.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateNV910Service
    {
        /// <summary>
        /// Creates a NV910 Controller
        /// </summary>
        void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, Dictionary<DeviceCreationSettings, object> creationSettings);
    }
}
