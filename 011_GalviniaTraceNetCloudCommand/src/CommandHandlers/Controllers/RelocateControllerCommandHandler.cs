/*
 * Moves a controller under a new parent by passing the command's controller id and parent id, in
 * that order, to the relocate-controller service; the handler itself does no lookup or validation.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class RelocateControllerCommandHandler : TransactedCommandHandlerBase<RelocateControllerCommand>
{
    private readonly IRelocateControllerService _relocateControllerService;

    public RelocateControllerCommandHandler(IRelocateControllerService relocateControllerService,
        ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
    {
        _relocateControllerService = relocateControllerService;
    }

    protected override void HandleInternal(RelocateControllerCommand command)
    {
        _relocateControllerService.RelocateController(command.ControllerId, command.ParentId);
    }
}
