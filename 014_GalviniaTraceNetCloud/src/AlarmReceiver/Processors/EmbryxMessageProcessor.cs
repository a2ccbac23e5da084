/*
 * Routes incoming Embryx messages by subject. For alarms, the routing token decides the path: site
 * tokens with property "value" go to the value processor, other site messages and gateway messages
 * become alarm state commands, and unknown tokens are dropped. Config messages go to the comm
 * error alarm processor. Before a command is sent, the shared alarm state cache must accept the
 * message as new or changed. If the handler throws, the cache entry is removed.
 */
namespace Galvinia.TraceNetCloud.AlarmReceiver.Processors
{
    using Galvinia.Logging.Interface;
    using Galvinia.TraceNetCloud.AlarmReceiver.Definitions;
    using Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands;
    using Galvinia.TraceNetCloud.Core.Cqrs;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
    using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
    using Galvinia.TraceNetCloud.Dalrevik.Model;
    using Galvinia.Util.Interfaces.Processors;

    public partial class EmbryxMessageProcessor : IEmbryxMessageProcessor
    {
        private readonly ILogHelper _logger;
        private readonly ICommandHandler<AddAlarmStateCommand> _addAlarmStateCommandHandler;
        private readonly IAlarmValueMessageProcessor _alarmValueMessageProcessor;
        private readonly ICommErrorAlarmMessageProcessor _commErrorAlarmMessageProcessor;
        private readonly ISiteIdProvider _siteIdProvider;
        private readonly IGatewayIdProvider _gatewayIdProvider;
        /// <summary>
        /// Singleton cache, shared with every other scoped user, that gates whether an alarm state
        /// command is sent.
        /// </summary>
        private readonly IAlarmStateCache _alarmStateCache;

        public EmbryxMessageProcessor(ILogHelper logger, ICommandHandler<AddAlarmStateCommand> addAlarmStateCommandHandler, IAlarmValueMessageProcessor alarmValueMessageProcessor, ICommErrorAlarmMessageProcessor commErrorAlarmMessageProcessor, ISiteIdProvider siteIdProvider, IGatewayIdProvider gatewayIdProvider, IAlarmStateCache alarmStateCache)
        {
            _logger = logger;
            _addAlarmStateCommandHandler = addAlarmStateCommandHandler;
            _alarmValueMessageProcessor = alarmValueMessageProcessor;
            _commErrorAlarmMessageProcessor = commErrorAlarmMessageProcessor;
            _siteIdProvider = siteIdProvider;
            _gatewayIdProvider = gatewayIdProvider;
            _alarmStateCache = alarmStateCache;

            _logger.LogTrace("EmbryxMessageProcessor instantiated.");
        }

        /// <summary>
        /// The subject match is case-sensitive: "alarms" and "config" are handled, while "Alarms"
        /// or any other subject is only traced and dropped.
        /// </summary>
        public void ProcessMessage(EmbryxMessage message)
        {
            _logger.LogTrace("ProcessMessage method called.");

            switch (message.Subject)
            {
                case "alarms":
                    ProcessAlarmMessage(message);
                    break;
                case "config":
                    ProcessConfigMessage(message);
                    break;
                default:
                    _logger.LogTrace($"Unsupported Message subject: {message.Subject}{Environment.NewLine}");
                    break;
            }
        }

        private void ProcessAlarmMessage(EmbryxMessage message)
        {
            _logger.LogTrace($"Message subject is 'alarms'.");

            // Site IDs are checked first, so a token listed as both a site and a gateway takes the
            // site path.
            if (_siteIdProvider.GetSiteIds().Contains(message.RoutingToken))
            {
                _logger.LogTrace($"Message routing token '{message.RoutingToken}' matches a site ID.");

                // Case-insensitive, so "VALUE" or "Value" on a site token goes to the value
                // processor and skips the alarm state cache and command entirely.
                if (message.Properties.ToLower() == "value")
                {
                    _logger.LogTrace("Message property is 'value', processing with AlarmValueMessageProcessor.");
                    _alarmValueMessageProcessor.ProcessMessage(message);
                    return;
                }

                _logger.LogTrace($"Message property is '{message.Properties}', processing with AddAlarmState.");
                AddAlarmState(message);
            }
            else if (_gatewayIdProvider.GetGatewayIds().Contains(message.RoutingToken))
            {
                // Gateway messages never take the "value" branch; their Properties go straight to
                // alarm type parsing.
                _logger.LogTrace($"Message routing token '{message.RoutingToken}' matches a gateway ID, processing with AddAlarmState.");
                AddAlarmState(message);
            }
            else
            {
                _logger.LogTrace($"Message routing token '{message.RoutingToken}' does not match any known site or gateway IDs, ignoring message.");
            }
        }

        /// <summary>
        /// Every config message is handed over, whatever its routing token.
        /// </summary>
        private void ProcessConfigMessage(EmbryxMessage message)
        {
            _logger.LogTrace($"Message processing config.status message as a CommError Alarm");
            _commErrorAlarmMessageProcessor.ProcessMessage(message);
        }

        /// <summary>
        /// Builds and sends an AddAlarmStateCommand only when both the alarm type and the state can
        /// be read and the cache reports a new or changed state.
        /// </summary>
        private void AddAlarmState(EmbryxMessage message)
        {
            _logger.LogTrace("AddAlarmState method called.");

            // The conditions short-circuit. TryGetAlarmState runs only after a type other than
            // None has been parsed, so a None or unparsable type is rejected before the state is
            // read.
            if (!TryGetAlarmType(message, out var alarmType) || alarmType == EmbryxAlarmType.None || !TryGetAlarmState(message, out var alarmState))
            {
                _logger.LogTrace("Failed to get alarm type or state, logging error and exiting AddAlarmState.");
                _logger.LogError($"Unsupported Message topic: {message.Topic}{Environment.NewLine}");
                return;
            }

            _logger.LogTrace($"Alarm type '{alarmType}' and state '{alarmState}' retrieved.");

            // A false result means the cache reports no change, so duplicates are suppressed and
            // no command is sent.
            if (_alarmStateCache.AddOrUpdate(message))
            {
                _logger.LogTrace("Alarm state updated in cache, creating and handling AddAlarmStateCommand.");

                var addAlarmStateCommand = new AddAlarmStateCommand(message.ExternalId, alarmType, alarmState, message.MessageTimeStamp, message.DeviceIndex);
                try
                {
                    _logger.LogTrace("Handling AddAlarmStateCommand.");
                    _addAlarmStateCommandHandler.Handle(addAlarmStateCommand);
                }
                catch (Exception e)
                {
                    _logger.LogTrace("Exception occurred while handling AddAlarmStateCommand, logging and removing cache entry.");
                    _logger.LogException("An error occurred while attempting to add an alarm state", e);
                    // The exception is logged and swallowed, not rethrown. Removing the entry
                    // stops the cache from holding a state the handler failed to record, so the
                    // same message is not treated as a duplicate later.
                    _alarmStateCache.RemoveEntry(message);
                }
            }
            else
            {
                _logger.LogTrace("Alarm state not updated in cache, skipping AddAlarmStateCommand creation.");
            }
        }

        private static bool TryGetAlarmType(EmbryxMessage message, out EmbryxAlarmType alarmType)
        {
            // Case-insensitive enum parse of Properties. A numeric string such as "3" also parses,
            // even if no member has that value.
            return Enum.TryParse(message.Properties, true, out alarmType);
        }
    }
}
