/*
 * Creates a process tag by passing the command's id and name straight to the creation service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags.Commands;
using Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.ProcessTags;

public class AddNewProcessTagCommandHandler : TransactedCommandHandlerBase<AddNewProcessTagCommand>
{
    private readonly ICreateProcessTagService _createProcessTagService;

    public AddNewProcessTagCommandHandler(ICreateProcessTagService createProcessTagService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _createProcessTagService = createProcessTagService;
    }

    /// <summary>
    /// The name is forwarded as given; this handler does no trimming and no empty or duplicate
    /// check.
    /// </summary>
    protected override void HandleInternal(AddNewProcessTagCommand command)
    {
        _createProcessTagService.CreateProcessTag(command.ProcessTagId, command.ProcessTagName);
    }
}
