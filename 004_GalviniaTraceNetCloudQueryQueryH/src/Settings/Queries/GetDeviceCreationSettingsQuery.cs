/*
 * Immutable query message carrying a parent id, a network node type and a name; all three are set
 * once by the constructor and exposed read-only.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Query.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

public class GetDeviceCreationSettingsQuery : IQuery
{
   public GetDeviceCreationSettingsQuery(Guid parentId, NetworkNodeType nodeType, string name)
   {
      NodeType = nodeType;
      Name = name;
      ParentId = parentId;
   }

   public NetworkNodeType NodeType { get; }
   public string Name { get; }
   public Guid ParentId { get; }
}
