/*
 * Deletes a network device by its internal id, forwarding the command's NetworkDeviceId to the
 * delete service. It follows the same pattern as the other handlers: the service is injected
 * through the constructor and the HandleInternal override makes one call.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices;

public class DeleteNetworkDeviceCommandHandler : TransactedCommandHandlerBase<DeleteNetworkDeviceCommand>
{
    private readonly IDeleteNetworkDeviceService _deleteNetworkDeviceService;

    public DeleteNetworkDeviceCommandHandler(IDeleteNetworkDeviceService deleteNetworkDeviceService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _deleteNetworkDeviceService = deleteNetworkDeviceService;
    }

    protected override void HandleInternal(DeleteNetworkDeviceCommand command)
    {
        // Only the id is passed on. DeleteNetworkDevice decides what happens to anything linked to
        // the device.
        _deleteNetworkDeviceService.DeleteNetworkDevice(command.NetworkDeviceId);
    }
}
