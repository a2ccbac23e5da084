/*
 * A generic GenesisPanel repository with lookup by network device, external-id resolution from a
 * Guid, and existence checks by either key.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IGenesisPanelRepository : IDomainRepository<GenesisPanel>
{
    IEnumerable<GenesisPanel> GetByNetworkDeviceId(Guid networkDeviceId);
    string GetExternalId(Guid deviceId);
    
    bool Exists(string externalId);
    bool Exists(Guid panelId);
}
