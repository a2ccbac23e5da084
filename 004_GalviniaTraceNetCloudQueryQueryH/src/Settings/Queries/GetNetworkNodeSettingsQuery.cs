/*
 * Immutable query message carrying a parent id, a node id and a node type, all set by the
 * constructor and read-only afterwards.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Query.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

public class GetNetworkNodeSettingsQuery : IQuery
{
   public GetNetworkNodeSettingsQuery(Guid parentId, Guid nodeId, NetworkNodeType nodeType)
   {
      ParentId = parentId;
      NodeId = nodeId;
      NodeType = nodeType;
   }

   public Guid ParentId { get; }
   public Guid NodeId { get; }
   public NetworkNodeType NodeType { get; }
}
