/*
 * Asks for the network config zip. A null device id requests all files; otherwise only that
 * device's file is produced.
 */
using System;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig.Queries
{
    public class GetNetworkConfigFileQuery : IQuery
    {
        public GetNetworkConfigFileQuery(
            Guid? networkDeviceId = default)
        {
            NetworkDeviceId = networkDeviceId;
        }

        public Guid? NetworkDeviceId { get; }
    }
}
