/*
 * A generic network-device repository with external-id lookup, existence checks and a query for
 * existing virtual serial numbers under a prefix.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface INetworkDeviceRepository : IDomainRepository<NetworkDeviceBase>
{
    /// <summary>
    /// withCompleteFirmware defaults to false, so callers must opt in to the fuller load.
    /// </summary>
    NetworkDeviceBase GetByExternalId(string externalId, bool withCompleteFirmware = false);

    bool Exists(string externalId);
    
    bool Exists(Guid controllerId);
    
    HashSet<string> GetExistingVirtualSerialNumber(string prefix);
}
