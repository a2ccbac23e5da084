/*
 * Replaces a controller with a new device type. It logs the command's type name, then calls the
 * replace-controller service with the id, new type, name and settings.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class ReplaceControllerCommandHandler : TransactedCommandHandlerBase<ReplaceControllerCommand>
{
    private readonly ILogHelper _logHelper;
    private readonly IReplaceControllerService _replaceControllerService;

    public ReplaceControllerCommandHandler(IReplaceControllerService replaceControllerService,
                                           ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _logHelper = baseDependencies.LogHelper;
        _replaceControllerService = replaceControllerService;
    }

    protected override void HandleInternal(ReplaceControllerCommand command)
    {
        // Logs only a bracketed type name, such as "[ReplaceControllerCommand]", with no ids or
        // settings.
        _logHelper.Log($"[{command.GetType().Name}]");

        // The settings go in as a new object of the service's parameter type built from the
        // read-only view, not as the view itself.
        _replaceControllerService.ReplaceController(command.ControllerId, command.NewControllerType, command.ControllerName, new(command.DeviceCreationSettings));
    }
}
