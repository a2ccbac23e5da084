/*
 * Two-way lookup between external IDs and device GUIDs, plus forced refresh.
 */
using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Command.Interfaces;

public interface IDeviceIdCache
{
    IEnumerable<Guid> GetDeviceIds(string externalId);
    string GetExternalId(Guid deviceId);
    void ForceRefresh();
}
