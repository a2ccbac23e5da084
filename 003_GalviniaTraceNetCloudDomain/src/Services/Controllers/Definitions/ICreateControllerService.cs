/*
 * Declares a general CreateController that selects the controller kind by a DeviceType value and
 * takes extra options as a DeviceCreationSettings-to-object map. createCircuits defaults to true,
 * and circuitIds, an int-to-Guid map, defaults to null.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateControllerService
    {
        void CreateController(Guid controllerId, Guid parentId, DeviceType controllerTypeFlag,
            string controllerName, Dictionary<DeviceCreationSettings, object> settings,
            bool createCircuits = true, Dictionary<int, Guid> circuitIds = null);
    }
}
