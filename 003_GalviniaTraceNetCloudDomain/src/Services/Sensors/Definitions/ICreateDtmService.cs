/*
 * Declares CreateDtm with an optional panel id, a network device id, a name and an address. The
 * circuitIds map from int to Guid is optional and defaults to null.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
    public interface ICreateDtmService
    {
        void CreateDtm(Guid dtmId, Guid? panelId, Guid networkDeviceId, string controllerName,
            int address, Dictionary<int, Guid> circuitIds = null);
    }
}
