/*
 * A generic panel repository adding an existence check and a query for the ids of panels whose
 * given EmbryxPanelSetting holds a particular string value.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IPanelRepository : IDomainRepository<PanelBase>
{
    bool Exists(Guid panelId);

    IEnumerable<Guid> GetIdOfPanelsWithSettingValue(EmbryxPanelSetting settingType, string settingValue);
}
