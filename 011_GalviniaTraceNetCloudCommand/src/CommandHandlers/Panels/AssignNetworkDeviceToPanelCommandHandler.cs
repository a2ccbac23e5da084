/*
 * Links a network device to a panel by forwarding the command's PanelId and NetworkDeviceId to the
 * assignment service. The handler adds no logic of its own.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels;

public class AssignNetworkDeviceToPanelCommandHandler : TransactedCommandHandlerBase<AssignNetworkDeviceToPanelCommand>
{
    private readonly IAssignNetworkDeviceToPanelService _assignNetworkDeviceToPanelService;

    public AssignNetworkDeviceToPanelCommandHandler(IAssignNetworkDeviceToPanelService assignNetworkDeviceToPanelService, ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
    {
        _assignNetworkDeviceToPanelService = assignNetworkDeviceToPanelService;
    }

    /// <summary>
    /// Nothing here catches exceptions, so a failure in AssignNetworkDevice propagates out of
    /// HandleInternal.
    /// </summary>
    protected override void HandleInternal(AssignNetworkDeviceToPanelCommand command)
    {
        _assignNetworkDeviceToPanelService.AssignNetworkDevice(command.PanelId, command.NetworkDeviceId);
    }
}
