/*
 * Turns Embryx "config"/"status" messages into CommError alarm states for one device and index. A
 * "comm_error" value moves the state to Active, "available" moves it to Normal, and every other
 * value is ignored. The alarm state cache decides whether anything changed, and
 * AddAlarmStateCommand is only sent when the cache reports an update. A failed command removes the
 * cache entry so that a later message can write the state again.
 */
using System;
using Galvinia.TraceNetCloud.AlarmReceiver.Definitions;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Logging.Interface;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.AlarmReceiver.Processors
{
    public class CommErrorAlarmMessageProcessor : ICommErrorAlarmMessageProcessor, IEmbryxMessageProcessor
    {
        private readonly ILogHelper _logger;
        private readonly IAlarmStateCache _alarmStateCache;
        private readonly ICommandHandler<AddAlarmStateCommand> _addAlarmStateCommandHandler;

        public CommErrorAlarmMessageProcessor(ILogHelper logger, ICommandHandler<AddAlarmStateCommand> addAlarmStateCommandHandler, IAlarmStateCache alarmStateCache)
        {
            _logger = logger;
            _addAlarmStateCommandHandler = addAlarmStateCommandHandler;
            _alarmStateCache = alarmStateCache;

            _logger.LogTrace("CommErrorAlarmMessageProcessor instantiated.");
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // Both Subject and Properties must match exactly; any other pair, including a null
            // one, is ignored.
            if (message.Subject != "config" || message.Properties != "status") { return; }
            var alarmType = EmbryxAlarmType.CommError;
            var alarmState = EmbryxAlarmState.Normal;

            // A null Value becomes null here and falls to the default case, so the message is
            // ignored.
            switch (message.Value?.ToString())
            {
                // Trace: a first "comm_error" for device X, index 0, misses the cache and becomes
                // Active, and a command is sent. A repeat finds Active, which is not Normal, and
                // returns before any write.
                case "comm_error":

                    // Return if the alarm state did not change
                    if (_alarmStateCache.TryGetCurrentAlarmState(alarmType, message.ExternalId, message.DeviceIndex, out alarmState) && alarmState != EmbryxAlarmState.Normal) { return; }

                    // Alarm state changed, lets update it
                    alarmState = EmbryxAlarmState.Active;

                    _logger.LogTrace("CommErrorAlarmMessageProcessor: CommError detected, updating alarm state to Active.");

                    // A false result means the cache did not take the change, so no command is
                    // sent and the cache stays the only record of the state.
                    if (!_alarmStateCache.AddOrUpdate(alarmType, alarmState, message.ExternalId, message.DeviceIndex, message.MessageTimeStamp))
                    {
                        _logger.LogTrace("Alarm state not updated in cache, skipping AddAlarmStateCommand creation."); 
                        return;
                    }
                    break;

                case "available":

                    _logger.LogTrace("CommErrorAlarmMessageProcessor: CommError resolved, updating alarm state to Normal.");

                    alarmState = EmbryxAlarmState.Normal;
                    // Unlike the Active branch, no current state is read first, so whether a
                    // repeated "available" is suppressed rests entirely on what AddOrUpdate
                    // returns.
                    if (!_alarmStateCache.AddOrUpdate(alarmType, alarmState, message.ExternalId, message.DeviceIndex, message.MessageTimeStamp))
                    {
                        _logger.LogTrace("Alarm state not updated in cache, skipping AddAlarmStateCommand creation.");
                        return;
                    }
                    break;

                default: return;
            }

            _logger.LogTrace("Alarm state updated in cache, creating and handling AddAlarmStateCommand.");

            // The command carries the same timestamp and index that were written to the cache, so
            // the stored alarm state and the cache entry describe the same event.
            var addAlarmStateCommand = new AddAlarmStateCommand(message.ExternalId, alarmType, alarmState, message.MessageTimeStamp, message.DeviceIndex);

            try
            {
                _logger.LogTrace("Handling AddAlarmStateCommand.");

                _addAlarmStateCommandHandler.Handle(addAlarmStateCommand);
            }
            catch (Exception ex)
            {
                // The CommError entry for this device and index is removed when the command fails so
                // the next message is not treated as a duplicate and the state can be written again.
                _logger.LogTrace("Exception occurred while handling AddAlarmStateCommand, logging and removing cache entry.");

                _logger.LogException("An error occurred while attempting to add an alarm state", ex);
                _alarmStateCache.RemoveEntry(alarmType, message.ExternalId, message.DeviceIndex);
            }
        }
    }
}
