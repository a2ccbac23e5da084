/*
 * Looks up a device's name hierarchy from its address string.
 */
using Galvinia.TraceNetCloud.Messaging;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface INameHierarchyCache
{
    IHaveDeviceNameHierarchy GetDeviceNameHierarchyByExternalId(string deviceAddress);
}
