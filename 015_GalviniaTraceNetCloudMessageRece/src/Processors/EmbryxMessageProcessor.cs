/*
 * Handles each Embryx message taken from the queue. The message is first optionally written to a
 * file and to the database. Then, unless site filtering stops it, it goes in turn to the heartbeat
 * monitor, the firmware information processor and the gateway system message processor. Each of
 * those three gets the same message object, heartbeat first. The three configuration switches are
 * read once at construction, so later settings changes do not reach an existing instance.
 */
using System;
using System.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Messages.Commands;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.MessageReceiver.Services.Definitions;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.MessageReceiver.Processors
{
    public class EmbryxMessageProcessor : IEmbryxMessageProcessor
    {
        private readonly ILogHelper _logger;
        private readonly IIdentityGenerationService _identityGenerationService;
        private readonly ICommandHandler<AddMessageCommand> _addMessageStateCommandHandler;
        private readonly INetworkDeviceCommunicationMonitor _networkDeviceCommunicationMonitor;
        private readonly IGatewaySystemMessageProcessor _gatewaySystemMessageProcessor;
        private readonly IFirmwareInformationProcessor _firmwareInformationProcessor;
        private readonly IEmbryxMessageFileProcessor _embryxMessageFileProcessor;
        private readonly ISiteIdProvider _siteIdProvider;
        /// <summary>
        /// These three flags are copied from the message receiver settings in the constructor and
        /// are not read again afterwards.
        /// </summary>
        private readonly bool _receivesGatewayMessages;
        private readonly bool _logMessagesToDatabase;
        private readonly bool _logMessagesToFile;

        /// <summary>
        /// Both constants are written into every database record: the first names the processing
        /// component and the second the sender.
        /// </summary>
        private const string ComponentName = "MessageReceiverService";
        private const string SentBy = "Embryx";

        public EmbryxMessageProcessor(
            ILogHelper logger,
            IGenesisServerSettingsProvider genesisServerSettingsProvider,
            IIdentityGenerationService identityGenerationService,
            ICommandHandler<AddMessageCommand> addMessageStateCommandHandler,
            INetworkDeviceCommunicationMonitor networkDeviceCommunicationMonitor,
            IGatewaySystemMessageProcessor gatewaySystemMessageProcessor,
            IFirmwareInformationProcessor firmwareInformationProcessor,
            ISiteIdProvider siteIdProvider,
            IEmbryxMessageFileProcessor embryxMessageFileProcessor)
        {
            _logger = logger;
            _identityGenerationService = identityGenerationService;
            _addMessageStateCommandHandler = addMessageStateCommandHandler;
            _networkDeviceCommunicationMonitor = networkDeviceCommunicationMonitor;
            _gatewaySystemMessageProcessor = gatewaySystemMessageProcessor;
            _firmwareInformationProcessor = firmwareInformationProcessor;
            _siteIdProvider = siteIdProvider;
            _embryxMessageFileProcessor = embryxMessageFileProcessor;
            // The settings object is fetched once, and only its three message receiver flags are
            // kept.
            var settings = genesisServerSettingsProvider.GetConfigSettings();
            _receivesGatewayMessages = settings.MessageReceiverSettings.ProcessGatewayMessages;
            _logMessagesToDatabase = settings.MessageReceiverSettings.LogMessagesToDatabase;
            _logMessagesToFile = settings.MessageReceiverSettings.LogMessagesToFile;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // Every message is recorded before the site filter, so messages for other sites still
            // reach the message file and the database when their logging is enabled.
            if (_logMessagesToFile) { _embryxMessageFileProcessor.LogMessage(message); }
            RecordToDatabase(message);
            // Site filtering applies only when gateway messages are processed. In that case, a
            // message whose routing token is not among the provider's site ids stops here. With
            // the flag off, every message goes on to the processors whatever its routing token.
            if (_receivesGatewayMessages && !_siteIdProvider.GetSiteIds().Contains(message.RoutingToken)) { return; }
            ProcessHeartbeat(message);
            ProcessFirmwareInfoMessage(message);
            ProcessGatewaySystemMessage(message);
        }

        private void ProcessFirmwareInfoMessage(EmbryxMessage message)
        {
            _firmwareInformationProcessor.ProcessMessage(message);
        }

        private void ProcessGatewaySystemMessage(EmbryxMessage message)
        {
            _gatewaySystemMessageProcessor.ProcessMessage(message);
        }

        private void ProcessHeartbeat(EmbryxMessage message)
        {
            _networkDeviceCommunicationMonitor.ProcessHeartbeat(message);
        }

        private void RecordToDatabase(EmbryxMessage message)
        {
            if (!_logMessagesToDatabase) { return; }
            // The processed date is taken when the record is made. It is stored alongside the
            // device's own message timestamp, not in place of it.
            var processedDate = DateTimeOffset.UtcNow;
            // Each record gets a freshly generated GUID, so the same message received twice
            // produces two commands with different ids.
            var command = new AddMessageCommand(_identityGenerationService.GenerateNewGuid(), ComponentName, processedDate, message.ExternalId, SentBy, message.MessageTimeStamp, message.RoutingToken, message.Topic, message.Payload);
            _addMessageStateCommandHandler.Handle(command);
        }
    }
}
