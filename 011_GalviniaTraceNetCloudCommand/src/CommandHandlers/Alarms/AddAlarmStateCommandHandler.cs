/*
 * Fans one alarm-state change, reported under an external device id, out to each internal device
 * id the cache maps to that id. HandleInternal looks the ids up, then calls the add-alarm-state
 * service once per id. An external id mapped to three devices yields three service calls. The log
 * helper comes from the same dependency bundle that is passed to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms
{
    public class AddAlarmStateCommandHandler : TransactedCommandHandlerBase<AddAlarmStateCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly IAddAlarmStateService _addAlarmStateService;
        private readonly IDeviceIdCache _deviceIdCache;

        public AddAlarmStateCommandHandler(IAddAlarmStateService addAlarmStateService, IDeviceIdCache deviceIdCache, ITransactedCommandHandlerDependencies baseDependencies)
            : base(baseDependencies)
        {
            _logHelper = baseDependencies.LogHelper;
            _addAlarmStateService = addAlarmStateService;
            _deviceIdCache = deviceIdCache;
        }

        protected override void HandleInternal(AddAlarmStateCommand command)
        {
            _logHelper.LogTrace("HandleInternal method called.");

            _logHelper.Log($"[AddAlarmStateCommand] ExternalDeviceId: {command.ExternalId}");

            // If this sequence is empty, the loop below adds nothing and only the log lines run.
            IEnumerable<Guid> deviceIds = _deviceIdCache.GetDeviceIds(command.ExternalId);
            
            _logHelper.LogTrace($"Retrieved {deviceIds.Count()} device IDs for ExternalDeviceId: {command.ExternalId}");

            foreach (Guid deviceId in deviceIds)
            {
                _logHelper.LogTrace($"Processing AddAlarmState for deviceId: {deviceId}");
                // Every call passes the same command values; only the device id changes between
                // iterations.
                _addAlarmStateService.AddAlarmState(command.ExternalId, deviceId, command.AlarmType, command.AlarmState, command.EventDate, command.DeviceIndex);
                _logHelper.LogTrace($"Completed AddAlarmState for deviceId: {deviceId}");
            }
        }
    }
}
