/*
 * Handles renames for entities of any type. It logs the entity id, then passes the id, new name
 * and type string to the name-change service.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Renamables.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Renamables;

public class EntityNameChangeCommandHandler : TransactedCommandHandlerBase<NameChangeCommand>
{
    private readonly ILogHelper _logHelper;
    private readonly INameChangeService _nameChangeService;

    public EntityNameChangeCommandHandler(INameChangeService nameChangeService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _logHelper = baseDependencies.LogHelper;
        _nameChangeService = nameChangeService;
    }

    protected override void HandleInternal(NameChangeCommand command)
    {
        // Logging comes first, so the id is recorded even when ChangeName throws. The new name
        // itself is not logged.
        _logHelper.Log($"[NameChangeCommand] EntityId: {command.EntityId}");
        _nameChangeService.ChangeName(command.EntityId, command.NewName, command.EntityType);
    }
}
