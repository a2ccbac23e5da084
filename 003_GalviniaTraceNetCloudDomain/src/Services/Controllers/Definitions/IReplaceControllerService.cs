/*
 * Declares ReplaceController, which names the existing controller by id and supplies the new
 * DeviceType, a name and a DeviceCreationSettings-to-object options map. No id for the replacement
 * controller is passed in.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface IReplaceControllerService
    {
        void ReplaceController(Guid existingControllerId, DeviceType newControllerType, string controllerName,
            Dictionary<DeviceCreationSettings, object> settings);
    }
}
