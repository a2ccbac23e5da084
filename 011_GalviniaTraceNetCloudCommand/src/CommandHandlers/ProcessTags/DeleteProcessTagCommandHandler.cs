/*
 * Deletes a process tag by forwarding the command's ProcessTagId to the delete service, which is
 * the handler's only action.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags.Commands;
using Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags;

public class DeleteProcessTagCommandHandler : TransactedCommandHandlerBase<DeleteProcessTagCommand>
{
    private readonly IDeleteProcessTagService _deleteProcessTagService;

    public DeleteProcessTagCommandHandler(IDeleteProcessTagService deleteProcessTagService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _deleteProcessTagService = deleteProcessTagService;
    }

    /// <summary>
    /// Nothing is checked or caught here, so any exception from DeleteProcessTag propagates to the
    /// caller of HandleInternal.
    /// </summary>
    protected override void HandleInternal(DeleteProcessTagCommand command)
    {
        _deleteProcessTagService.DeleteProcessTag(command.ProcessTagId);
    }
}
