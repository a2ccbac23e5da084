/*
 * Declares CreatePanel returning an NGC30Panel from an id, a name and a bridge id. Unlike the
 * NGC40 contract, it takes no creation-settings map.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
    public interface ICreateNGC30PanelService
    {
        NGC30Panel CreatePanel(Guid panelId, string panelName, Guid bridgeId);
    }
}
