/*
 * Asks for the latest circuit readings of one device, identified by its Guid.
 */
using System;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;
public class GetLatestCircuitReadingsByDeviceIdQuery : IQuery
{
    /// <summary>
    /// Settable, unlike the other query's properties, and Guid.Empty until assigned.
    /// </summary>
    public Guid DeviceId { get; set; }
}
