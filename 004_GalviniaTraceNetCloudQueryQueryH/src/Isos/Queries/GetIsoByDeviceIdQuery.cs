/*
 * Query that selects all Iso rows whose DeviceId matches.
 */
using System;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Queries
{
    public class GetIsoByDeviceIdQuery : IQuery
    {
        public Guid DeviceId { get; set; }
    }
}
