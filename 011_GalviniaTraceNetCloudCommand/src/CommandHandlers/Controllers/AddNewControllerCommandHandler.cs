/*
 * Logs a new controller and then creates it from a command. The constructor takes the log helper
 * from the shared base dependencies rather than from a separate parameter. HandleInternal writes
 * one log line and then passes all six command values to the creation service in a fixed order.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class AddNewControllerCommandHandler : TransactedCommandHandlerBase<AddNewControllerCommand>
{
    private readonly ICreateControllerService _createControllerService;
    private readonly ILogHelper _logHelper;

    public AddNewControllerCommandHandler(
        ICreateControllerService createControllerService, ITransactedCommandHandlerDependencies baseDependencies) :
        base(baseDependencies)
    {
        _createControllerService = createControllerService;
        _logHelper = baseDependencies.LogHelper;
    }

    protected override void HandleInternal(AddNewControllerCommand command)
    {
        // The prefix is the runtime type name, so a controller named Pump 1 logs
        // "[AddNewControllerCommand] Name: Pump 1".
        _logHelper.Log($"[{command.GetType().Name}] Name: {command.ControllerName}");

        _createControllerService.CreateController(
            command.ControllerId,
            command.ParentId,
            command.ControllerTypeCode,
            command.ControllerName,
            command.CreationSettings,
            command.CreateCircuits
        );
    }
}
