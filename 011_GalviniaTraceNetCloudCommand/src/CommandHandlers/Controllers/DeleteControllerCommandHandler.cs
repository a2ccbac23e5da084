/*
 * Deletes a controller by passing the command's device id straight to the delete-controller
 * service. It derives from the transacted handler base, which is built from the shared
 * dependencies, and adds no checks or logging of its own.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class DeleteControllerCommandHandler : TransactedCommandHandlerBase<DeleteControllerCommand>             
{
    private readonly IDeleteControllerService _deleteControllerService;

    public DeleteControllerCommandHandler(IDeleteControllerService deleteControllerService,
        ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _deleteControllerService = deleteControllerService;
    }

    protected override void HandleInternal(DeleteControllerCommand command)
    {
        _deleteControllerService.DeleteController(command.ControllerDeviceId);
    }
}
