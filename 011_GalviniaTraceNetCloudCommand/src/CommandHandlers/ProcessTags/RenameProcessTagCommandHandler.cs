/*
 * Renames a process tag by handing the tag's Guid and the new name to the rename service. The
 * handler does nothing else.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags.Commands;
using Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags;

public class RenameProcessTagCommandHandler : TransactedCommandHandlerBase<RenameProcessTagCommand>
{
    private readonly IRenameProcessTagService _renameProcessTagService;

    public RenameProcessTagCommandHandler(IRenameProcessTagService renameProcessTagService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _renameProcessTagService = renameProcessTagService;
    }

    protected override void HandleInternal(RenameProcessTagCommand command)
    {
        // NewProcessTagName is passed without validation, so an empty or null name reaches the
        // service as it is.
        _renameProcessTagService.RenameProcessTag(command.ProcessTagId, command.NewProcessTagName);
    }
}
