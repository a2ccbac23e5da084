/*
 * Declares CreatePanel that takes a DeviceCreationSettings-to-object options map in addition to an
 * id, a name and a bridge id, and returns the NGC40Panel.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
    public interface ICreateNGC40PanelService
    {
        NGC40Panel CreatePanel(Guid panelId, string panelName, Guid bridgeId, Dictionary<DeviceCreationSettings, object> creationSettings);
    }
}
