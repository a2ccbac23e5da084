/*
 * A generic controller repository with added lookups by external id, panel and network device,
 * external-id resolution from a Guid, and existence checks by either key.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IControllerRepository : IDomainRepository<ControllerBase>
{
    /// <summary>
    /// The return type is a sequence, so one external id can yield several controllers.
    /// </summary>
    IEnumerable<ControllerBase> GetByExternalId(string externalId, bool loadChildren = true);

    IEnumerable<ControllerBase> GetByPanel(Guid panelId, bool loadChildren);
    
    IEnumerable<ControllerBase> GetByNetworkDeviceId(Guid networkDeviceId, bool loadChildren);

    string GetExternalId(Guid deviceId);
    
    bool Exists(string externalId);
    
    bool Exists(Guid controllerId);
}
