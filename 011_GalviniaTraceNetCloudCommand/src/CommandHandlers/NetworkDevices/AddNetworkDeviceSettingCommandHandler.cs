/*
 * Applies one setting to a network device identified by its external id. The command's setting,
 * unit value and index are packed into a single tuple and handed to the settings service, which
 * does all the work. The base class is built from the shared transacted handler dependencies, and
 * this class only supplies the HandleInternal override.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices
{
    public class AddNetworkDeviceSettingCommandHandler : TransactedCommandHandlerBase<AddNetworkDeviceSettingCommand>
    {
        /// <summary>
        /// Settings service, assigned once in the constructor; the handler keeps no other state of
        /// its own.
        /// </summary>
        private readonly IAddNetworkDeviceSettingService _addNetworkDeviceSettingsService;

        public AddNetworkDeviceSettingCommandHandler(IAddNetworkDeviceSettingService addNetworkDeviceSettingsService, ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
        {
            _addNetworkDeviceSettingsService = addNetworkDeviceSettingsService;
        }

        protected override void HandleInternal(AddNetworkDeviceSettingCommand command)
        {
            // The tuple elements are the setting first, then the unit value, then the index, which
            // is the shape AddSetting takes as its second argument.
            _addNetworkDeviceSettingsService.AddSetting(command.ExternalId, (command.Setting, command.UnitValue, command.Index));
        }
    }
}
