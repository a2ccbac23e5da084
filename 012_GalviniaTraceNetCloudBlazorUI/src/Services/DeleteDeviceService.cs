/*
 * Turns UI requests to delete a controller or a network device into delete commands. Each method
 * wraps the id in a command and passes it to the matching injected command handler invoker. The
 * outcome is reported as a boolean instead of an exception.
 */
using System.Diagnostics.CodeAnalysis;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

namespace Galvinia.TraceNetCloud.BlazorUI.Services
{
    public class DeleteDeviceService
    {
        /// <summary>
        /// Invokers injected through the constructor, one for each command type this service sends.
        /// </summary>
        private readonly ICommandHandlerInvoker<DeleteNetworkDeviceCommand> _deleteNetworkDeviceCommandHandler;
        private readonly ICommandHandlerInvoker<DeleteControllerCommand> _deleteControllerCommandHandler;

        public DeleteDeviceService(ICommandHandlerInvoker<DeleteNetworkDeviceCommand> deleteNetworkDeviceCommandHandler, ICommandHandlerInvoker<DeleteControllerCommand> deleteControllerCommandHandler)
        {
            _deleteNetworkDeviceCommandHandler = deleteNetworkDeviceCommandHandler;
            _deleteControllerCommandHandler = deleteControllerCommandHandler;
        }

        public bool DeleteSensor(Guid sensorId)
        {
            return false;
        }

        public bool DeleteCircuit(Guid circuitId)
        {
            return false;
        }

        /// <summary>
        /// Returns true once Handle returns without throwing. Any exception, from building or
        /// handling the command, is swallowed and becomes false, so callers get no error detail.
        /// </summary>
        public bool DeleteController(Guid controllerId)
        {
            try
            {
                var command = new DeleteControllerCommand(controllerId);

                // Handle runs synchronously, so the delete counts as done as soon as the call
                // returns.
                _deleteControllerCommandHandler.Handle(command);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DeletePanel(Guid panelId)
        {
            return false;
        }

        /// <summary>
        /// Follows the same pattern as DeleteController: true when the handler returns normally,
        /// false on any exception.
        /// </summary>
        public bool DeleteNetworkDevice(Guid networkDeviceId)
        {
            try
            {
                var command = new DeleteNetworkDeviceCommand(networkDeviceId);

                _deleteNetworkDeviceCommandHandler.Handle(command);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DeleteLocation(Guid locationId)
        {
            return false;
        }
    }
}
