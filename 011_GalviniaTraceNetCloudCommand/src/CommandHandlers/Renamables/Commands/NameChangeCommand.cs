/*
 * Rename request for any kind of entity, holding its Guid, the new name and an EntityType string,
 * all set once in the constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Renamables.Commands;

public class NameChangeCommand:ICommand
{
    public NameChangeCommand(Guid entityId, string newName, string entityType)
    {
        EntityId = entityId;
        NewName = newName;
        EntityType = entityType;
    }
    
    public Guid EntityId { get; }
    public string NewName { get; }
    public string EntityType { get; }
}
