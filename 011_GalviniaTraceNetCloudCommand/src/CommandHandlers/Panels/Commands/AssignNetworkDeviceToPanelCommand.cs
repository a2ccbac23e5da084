/*
 * Immutable request assigning a network device to a panel, both identified by Guids.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;

public class AssignNetworkDeviceToPanelCommand : ICommand
{
    public AssignNetworkDeviceToPanelCommand(Guid panelId, Guid networkDeviceId)
    {
        PanelId = panelId;
        NetworkDeviceId = networkDeviceId;
    }

    public Guid PanelId { get; }
    public Guid NetworkDeviceId { get; }
}
