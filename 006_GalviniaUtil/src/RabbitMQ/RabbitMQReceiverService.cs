/*
 * Consumes messages from a RabbitMQ queue on a dedicated thread, passing each through conversion,
 * inbound pre-processing, site filtering and the injected processor, then acknowledging or
 * rejecting it. ExecuteAsync runs the pre-start operations in order, sends the online status
 * message and starts that thread. The thread loops in RunProducer: wait until the broker is
 * reachable, declare the queue, open a connection and channel, and block until cancellation, a
 * closed connection or an idle timeout, then reconnect. The delivery callback and the blocking
 * loop share lastReadTimestamp, which drives the idle timeout. Dispose cancels the private token
 * source that the host token is linked to.
 */
using System.Buffers;
using System.Text;
using System.Threading;
using System.Timers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Helpers;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.IoC;
// ReSharper disable UnusedMember.Global

namespace Galvinia.Util.RabbitMQ
{
    /// <summary>
    /// Service that receives messages from a RabbitMQ queue and processes them using the logic defined in the IoC provided MessageProcessor.
    /// </summary>
    public sealed class RabbitMqReceiverService : BackgroundService
    {
        /// <summary>
        /// Feeds the consumer dispatch concurrency, which CreateFactory doubles after applying a
        /// floor of 1.
        /// </summary>
        private readonly ushort _maxConsumers;
        /// <summary>
        /// Passed to BasicQos as the limit on unacknowledged deliveries per consumer.
        /// </summary>
        private readonly ushort _prefetchCount;
        /// <summary>
        /// When true, Embryx messages whose routing token equals this gateway's id are processed
        /// even if the token matches no site id.
        /// </summary>
        private readonly bool _processGatewayMessages;
        private readonly string _rabbitHost;
        /// <summary>
        /// The user name, password and certificate passphrase stay encrypted in fields and are
        /// decrypted in CreateFactory on each connection attempt.
        /// </summary>
        private readonly string _encryptedRabbitUserName;
        private readonly string _encryptedRabbitPassword;
        private readonly string _rabbitQueueName;
        private readonly string _rabbitExchange;
        private readonly IEnumerable<string> _rabbitQueueBindingKeys;
        private readonly int _rabbitPort;
        private readonly UInt16 _networkRecoveryIntervalSeconds;
        private readonly UInt16 _heartbeatIntervalSeconds;
        private readonly bool _useTls;
        private readonly string _certPath;
        private readonly string _encryptedCertPassphrase;
        private readonly ILogHelper _logger;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly ISiteIdProvider _siteIdProvider;
        private readonly IGatewayIdProvider _gatewayIdProvider;
        private readonly IReceiverServiceSettings _receiverServiceSettings;
        private readonly IMessageConverter _messageConverter;
        private readonly IEnumerable<IPreStartOperation> _preStartOperations;
        private readonly IStatusMessageHelper _statusMessageHelper;
        private readonly IGalviniaMessageProcessor _messageProcessor;
        private readonly IInboundMessagePreProcessor _inboundMessagePreProcessor;
        private readonly System.Timers.Timer _heartbeatTimer;
        /// <summary>
        /// Makes Dispose run its cleanup only once.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// The producer thread watches this source. The host token is linked to it in ExecuteAsync
        /// and Dispose cancels it, so either can stop the loop; it is set to null after disposal.
        /// </summary>
        private CancellationTokenSource? _tokenSource = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="RabbitMqReceiverService"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="serviceScopeFactory">The service scope factory.</param>
        /// <param name="siteIdProvider">The route key provider.</param>
        /// <param name="gatewayIdProvider">The gateway id provider.</param>
        /// <param name="genesisServerSettingsProvider">The configuration provider.</param>
        /// <param name="messageConverter">The json serializer.</param>
        /// <param name="applicationSettingsProvider">The application settings provider.</param>
        /// <param name="preStartOperations">The operations to perform prior to starting the service.</param>
        /// <param name="statusMessageHelper">The helper for sending and parsing status messages.</param>
        /// <param name="messageProcessor">Galvinia Message Processor</param>
        /// <param name="inboundMessagePreProcessor">The inbound message pre-processor.</param>
        public RabbitMqReceiverService(
            ILogHelper logger,
            IServiceScopeFactory serviceScopeFactory,
            ISiteIdProvider siteIdProvider,
            IGatewayIdProvider gatewayIdProvider,
            IGenesisServerSettingsProvider genesisServerSettingsProvider,
            IApplicationSettingsProvider applicationSettingsProvider,
            IMessageConverter messageConverter,
            IEnumerable<IPreStartOperation> preStartOperations,
            IStatusMessageHelper statusMessageHelper,
            IGalviniaMessageProcessor messageProcessor, 
            IInboundMessagePreProcessor inboundMessagePreProcessor)
        {
            _logger = logger;
            _serviceScopeFactory = serviceScopeFactory;
            _siteIdProvider = siteIdProvider;
            _gatewayIdProvider = gatewayIdProvider;
            _messageConverter = messageConverter;
            _preStartOperations = preStartOperations;
            _statusMessageHelper = statusMessageHelper;
            _messageProcessor = messageProcessor;
            _inboundMessagePreProcessor = inboundMessagePreProcessor;
            // Queue name, exchange, topic filters, consumer tuning and timeouts come from the
            // receiver settings, while host, port, credentials and TLS come from the server app
            // settings.
            _receiverServiceSettings = applicationSettingsProvider.ReceiverServiceSettings;
            
            var appSettings = genesisServerSettingsProvider.GetAppSettings();
            _rabbitHost = appSettings.MessageBrokerSettings.HostName!;
            _rabbitQueueName = _receiverServiceSettings.QueueName;
            _rabbitExchange = _receiverServiceSettings.ExchangeName;
            _rabbitQueueBindingKeys = _receiverServiceSettings.QueueTopicFilters;
            _encryptedRabbitUserName = appSettings.MessageBrokerSettings.UserName!;
            _encryptedRabbitPassword = appSettings.MessageBrokerSettings.Password!;
            _rabbitPort = appSettings.MessageBrokerSettings.Port;
            _networkRecoveryIntervalSeconds = appSettings.MessageBrokerSettings.NetworkRecoveryIntervalSeconds;
            _heartbeatIntervalSeconds = appSettings.MessageBrokerSettings.HeartbeatIntervalSeconds;
            _useTls = appSettings.MessageBrokerSettings.UseTls;
            _certPath = appSettings.MessageBrokerSettings.CertPath!;
            _encryptedCertPassphrase = appSettings.MessageBrokerSettings.CertPassphrase!;
            _maxConsumers = _receiverServiceSettings.MaxConsumerThreads;
            _prefetchCount = _receiverServiceSettings.MessagePreFetchCount;
            _processGatewayMessages = _receiverServiceSettings.ProcessGatewayMessages;

            // The timer is enabled at construction, so heartbeats start before ExecuteAsync runs
            // and repeat because AutoReset is true. A setting of 30 seconds gives an interval of
            // 30000 ms.
            _heartbeatTimer = new System.Timers.Timer
            {
                Interval = TimeSpan.FromSeconds(_receiverServiceSettings.HeartbeatIntervalSeconds).TotalMilliseconds,
                Enabled = true,
                AutoReset = true
            };

            // With no synchronizing object, Elapsed is raised on a thread-pool thread, independent
            // of the consumer thread.
            _heartbeatTimer.Elapsed += (_, _) =>
            {
                _logger.LogTrace("Heartbeat timer elapsed, sending service heartbeat message.");
                _statusMessageHelper.SendServiceHeartbeatMessage();
            };

            _logger.LogTrace("RabbitMqReceiverService instantiated.");
        }

        /// <summary>
        /// Runs the consumer until cancellation is requested.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        private void RunProducer(CancellationToken token)
        {
            _logger.LogTrace("RunProducer method called.");
            // Shared by the delivery callback and the blocking loop. Each delivery and each
            // connection teardown resets it, and the loop recycles the connection once no delivery
            // has arrived within the idle timeout.
            var lastReadTimestamp = DateTimeOffset.UtcNow;
            // Read once per producer run.
            var messageIdleTimeoutSeconds = _receiverServiceSettings.MessageIdleTimeoutSeconds;
            // Each pass builds a fresh factory, connection and channel. The using declarations
            // below dispose them at the end of the pass, before the next reconnect.
            while (!token.IsCancellationRequested)
            {
                // CreateFactory blocks, polling every 5 seconds until the broker is reachable, and
                // returns false only when cancellation is requested.
                if (!CreateFactory(out var currentFactory))
                {
                    _logger.LogTrace("Failed to create RabbitMQ connection factory.");
                    return; // Cancellation was requested.
                }
                _logger.Log("Connected to RabbitMQ. Attempting to consume messages.");
                // A failed queue or exchange declaration ends the producer thread instead of
                // retrying, so consumption stops for the life of the service.
                if (!currentFactory!.TryCreateQueue(_rabbitExchange, _rabbitQueueName, _rabbitQueueBindingKeys, out var createException))
                {
                    _logger.LogError("Failed to create the specified Queue", createException!);
                    return; // Needed Queue/Exchange couldn't be created.
                }

                using var currentConnection = currentFactory.CreateConnection();

                using var currentChannel = currentConnection.CreateModel();
                // A prefetch size of 0 sets no byte limit, _prefetchCount caps unacknowledged
                // deliveries, and false applies the cap per consumer rather than per channel.
                currentChannel.BasicQos(0, _prefetchCount, false);
                // AsyncEventingBasicConsumer depends on DispatchConsumersAsync, which
                // CreateFactory sets to true.
                var consumer = new AsyncEventingBasicConsumer(currentChannel);
                consumer.Received += Callback;

                // autoAck is false, so each delivery stays unacknowledged until ConsumeMessage
                // runs its Acknowledge or Fail task.
                currentChannel.BasicConsume(_rabbitQueueName, false, consumer);

                _logger.LogTrace("RabbitMQ consumer started, running until cancellation is requested.");
                // Blocks this thread until cancellation, a closed connection or channel, or the
                // idle timeout, then closes the channel and connection.
                RunUntilCanceledAsync(currentChannel, currentConnection);
                // Detaches the handler before the using declarations dispose the channel and
                // connection at the end of this pass.
                consumer.Received -= Callback;

                // Local callback method to be used by consumer.
                Task Callback(object model, BasicDeliverEventArgs ea)
                {
                    _logger.LogTrace("Message received from RabbitMQ.");
                    // Processing runs synchronously inside the callback, and the returned task is
                    // already complete. Every exception is caught and logged, so one bad delivery
                    // does not propagate out of the handler.
                    try
                    {
                        // The sender is the consumer, and its Model is the channel that must
                        // receive the ack. If it is null, TryGetMessage returns false and the
                        // delivery is neither acked nor nacked.
                        var channel = (model as AsyncEventingBasicConsumer)?.Model;
                        if (TryGetMessage(channel, ea, out var message))
                        {
                            _logger.LogTrace("Processing message from topic: " + message!.Topic);
                            HandleMessage(message!);
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.LogException("Failed to process message", e);
                    }
                    finally
                    {
                        // Update the timestamp of the last read message.
                        lastReadTimestamp = DateTimeOffset.UtcNow;
                    }

                    _logger.LogTrace("Message processing completed.");
                    return Task.CompletedTask;
                }

                // Get a Queue message (if there is one) and parse it.
                bool TryGetMessage(IModel? currentChannel, BasicDeliverEventArgs ea, out RabbitMqMessage? message)
                {
                    // Builds a RabbitMqMessage from the UTF-8 decoded body, the routing key as
                    // topic, the delivery tag, and an optional timestamp.
                    _logger.LogTrace("Extracting RabbitMQ message.");
                    message = null;
                    if (currentChannel == default || ea == default)
                    {
                        _logger.LogTrace("Channel or event arguments are null, cannot extract message.");
                        return false;
                    }
                    var data = ea.Body;
                    var rawMessage = new RabbitMqMessage
                    {
                        Data = Encoding.UTF8.GetString(data.ToArray()),
                        Topic = ea.RoutingKey,
                        DeliveryTag = ea.DeliveryTag
                    };

                    // The timestamp header is used only when present and boxed as a long. Any
                    // other type leaves Timestamp unset.
                    if (ea.BasicProperties.Headers != default
                        && ea.BasicProperties.Headers.TryGetValue("timestamp_in_ms", out var objTimestamp)
                        && objTimestamp is long timestamp)
                    {
                        rawMessage.Timestamp = timestamp;
                    }

                    // Ack and nack are created as unstarted tasks bound to this channel and
                    // delivery tag, and ConsumeMessage runs one of them synchronously. A given
                    // Task can be started only once.
                    rawMessage.Acknowledge = new Task(() => currentChannel.BasicAck(ea.DeliveryTag, false));
                    // requeue is false, so the broker does not put a failed message back on this
                    // queue.
                    rawMessage.Fail = new Task(() => currentChannel.BasicNack(ea.DeliveryTag, false, false));

                    message = rawMessage;
                    _logger.LogTrace("RabbitMQ message extracted successfully.");
                    return true;
                }

                // Create connection/message factory based on the queue settings.
                bool CreateFactory(out ConnectionFactory currentFactory)
                {
                    _logger.LogTrace("Creating RabbitMQ connection factory.");
                    // Secrets are decrypted here on every attempt. Automatic and topology recovery
                    // let the client reconnect and re-declare its topology after network failures,
                    // retrying every NetworkRecoveryIntervalSeconds. ConsumerDispatchConcurrency
                    // is twice MaxConsumerThreads with a floor of 1, so 0 gives 2 and 4 gives 8.
                    currentFactory = new ConnectionFactory
                    {
                        HostName = _rabbitHost,
                        Port = _rabbitPort,
                        UserName = _encryptedRabbitUserName.Decrypt(),
                        Password = _encryptedRabbitPassword.Decrypt(),
                        AutomaticRecoveryEnabled = true,
                        TopologyRecoveryEnabled = true,
                        NetworkRecoveryInterval = TimeSpan.FromSeconds(_networkRecoveryIntervalSeconds),
                        RequestedHeartbeat = TimeSpan.FromSeconds(_heartbeatIntervalSeconds),
                        Ssl = new SslOption
                        {
                            Enabled = _useTls,
                            ServerName = _rabbitHost,
                            CertPath = _certPath,
                            CertPassphrase = _encryptedCertPassphrase.Decrypt()
                        },
                        DispatchConsumersAsync = true,
                        ConsumerDispatchConcurrency = Math.Max(_maxConsumers, (ushort)1) * 2
                    };

                    // Cancellation is checked only after each 5-second sleep, so a stop request
                    // can take up to 5 seconds to be noticed here.
                    while (!currentFactory.CanConnect())
                    {
                        _logger.Log("Can't connect to RabbitMQ ... waiting");
                        Thread.Sleep(5 * 1000);
                        if (token.IsCancellationRequested)
                        {
                            _logger.LogTrace("Cancellation requested, exiting CreateFactory loop.");
                            return false; // Cancellation was requested.
                        }
                    }
                    _logger.LogTrace("RabbitMQ connection factory created successfully.");
                    return true;
                }

                // Runs synchronously on the producer thread and blocks it. The finally block
                // always closes whatever is still open and resets the idle clock.
                void RunUntilCanceledAsync(IModel? currentChannel, IConnection? currentConnection)
                {
                    _logger.LogTrace("Running RabbitMQ consumer until cancellation is requested.");
                    try
                    {
                        // This pause comes before any check, so even an immediate cancellation
                        // waits 5 seconds.
                        Thread.Sleep(5000); // Give the consumer a chance to start.
                        // Keeps waiting while the token is not cancelled, both connection and
                        // channel are open, and the last delivery is newer than
                        // messageIdleTimeoutSeconds.
                        while (!token.IsCancellationRequested && currentConnection!.IsOpen && currentChannel!.IsOpen && lastReadTimestamp.AddSeconds(messageIdleTimeoutSeconds) > DateTimeOffset.UtcNow)
                        {
                            // Waits for the remaining idle time plus 5 seconds, or until the token
                            // is cancelled. With a 60 s timeout and a delivery 10 s ago, the wait
                            // is (last + 60) - (now - 5) = 55 s, after which the condition is
                            // re-checked against any newer timestamp set by the callback.
                            token.WaitHandle.WaitOne((lastReadTimestamp.AddSeconds(messageIdleTimeoutSeconds) - DateTimeOffset.UtcNow.AddSeconds(-5)));
                        }
                        // The exit reason is tested in the same order as the loop condition.
                        _logger.LogTrace(token.IsCancellationRequested
                            ? "Cancellation requested, exiting RunUntilCanceled loop."
                            : !(currentConnection!.IsOpen && currentChannel!.IsOpen)
                                ? "RabbitMQ connection or channel closed, exiting RunUntilCanceled loop and re-connecting."
                                : "No messages received within the timeout period. Recycling the connection.");
                    }
                    catch (ThreadInterruptedException)
                    {
                        _logger.LogTrace("Thread interrupted, likely due to cancellation request.");
                        // Graceful cancellation handling
                    }
                    catch (NullReferenceException)
                    {
                        // Reached when the connection or channel is null at the dereferences
                        // above. The finally block still runs.
                        if (currentChannel == default)
                        {
                            _logger.LogTrace("Channel is null, exiting RunUntilCanceled loop.");
                        }
                        if (currentConnection == default)
                        {
                            _logger.LogTrace("Connection is null, exiting RunUntilCanceled loop.");
                        }
                        // Do nothing, just exit the loop.
                    }
                    catch (Exception e)
                    {
                        _logger.LogError("Exception occurred while running the RabbitMQ consumer.",e);
                    }
                    finally
                    {
                        _logger.LogTrace("Closing RabbitMQ channel and connection.");
                        // Closes only what is still open; the using declarations in RunProducer
                        // dispose both afterwards.
                        if (currentChannel != null && currentChannel.IsOpen)
                        {
                            currentChannel.Close();
                        }
                        if (currentConnection != null && currentConnection.IsOpen)
                        {
                            currentConnection.Close();
                        }
                        // Resetting the timestamp gives the next connection a full idle window.
                        // Without it, the next pass would exit right after its initial 5-second
                        // pause.
                        lastReadTimestamp = DateTimeOffset.UtcNow;
                    }
                }

                // Message handler. Finds the processor to be used for the given message and handles it.
                void HandleMessage(RabbitMqMessage message)
                {
                    _logger.LogTrace("Handling message with topic: " + message.Topic);
                    // After cancellation the message is neither acked nor nacked, so it stays
                    // unacknowledged on the closing channel.
                    if (!token.IsCancellationRequested)
                    {
                        ConsumeMessage(message);
                    }
                }
            }
        }

        /// <summary>
        /// Converts, pre-processes and processes one message, then acks it. An exception anywhere
        /// in those steps, including the ack itself, leads to a nack instead.
        /// </summary>
        private void ConsumeMessage(RabbitMqMessage message)
        {
            _logger.LogTrace("Consuming message with topic: " + message.Topic!);
            try
            {
                var galviniaMessage = _messageConverter.FromRabbitMqMessage(message);
                // A null from the pre-processor filters the message out, but it is still
                // acknowledged below and so removed from the queue.
                galviniaMessage = _inboundMessagePreProcessor.ProcessMessage(galviniaMessage);
                if (galviniaMessage != null)
                {
                    _logger.LogTrace("Message converted to GalviniaMessage.");
                    ProcessMessage(galviniaMessage);
                    _logger.LogTrace("Message processed successfully, acknowledging.");
                }
                message.Acknowledge!.RunSynchronously();
            }
            catch (Exception ex)
            {
                // The log entry includes the topic and the full message body.
                _logger.LogError($"Processing failed for message:{Environment.NewLine}\t{message.Topic}{Environment.NewLine}\t{message.Data}{Environment.NewLine}", ex);

                // A failing nack is only logged, and the delivery then stays unacknowledged on the
                // channel.
                try
                {
                    _logger.LogTrace("Attempting to NACK the message.");
                    message.Fail!.RunSynchronously();
                }
                catch (Exception e)
                {
                    _logger.LogError("Failed to NACK the message.", e);
                }
            }
        }

        private void ProcessMessage(GalviniaMessage message)
        {
            _logger.LogTrace("Processing GalviniaMessage with topic: " + message.Topic);
            // A message is skipped only when all of these hold: it is an EmbryxMessage, its topic
            // does not start with GenesisServer, its RoutingToken is not one of the site ids, and
            // either gateway processing is off or the token differs from the gateway id for its
            // ExternalId. Skipped messages return normally, so ConsumeMessage still acks them.
            if (message is EmbryxMessage embryxMessage && !message.Topic.StartsWith("GenesisServer") && !_siteIdProvider.GetSiteIds().Contains(embryxMessage.RoutingToken) && (!_processGatewayMessages || embryxMessage.RoutingToken != _gatewayIdProvider.GetGatewayId(embryxMessage.ExternalId)))
            {
                //Message is for a different site and we're not processing gateway messages, skip.
                _logger.LogTrace("Message filtered out, skipping processing.");
                return;
            }
            // The scope lives until the method returns, after the processor call.
            using var scope = _serviceScopeFactory.CreateScope();

            _logger.LogTrace("Service scope created, processing message.");
            _messageProcessor.ProcessMessage(message);
            _logger.LogTrace("Message processed within the service scope.");
        }

        protected override async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            _logger.LogTrace("ExecuteAsync method called, running startup operations.");
            // Each pre-start operation is awaited before the next. An exception from any of them
            // escapes before the online message is sent and before the consumer thread starts.
            foreach (var onStart in _preStartOperations)
            {
                _logger.LogTrace("Running pre-start operation.");
                await onStart.RunPreStartOperationsAsync(cancellationToken);
            }

            _statusMessageHelper.SendServiceOnlineMessage();
            _logger.LogTrace("Service online message sent.");
            // Register a callback to stop.
            cancellationToken.Register(() =>
            {
                _logger.Log("CancellationToken was cancelled.");
                _tokenSource!.Cancel();
            });

            // The blocking loop runs on its own thread, so ExecuteAsync returns and host startup
            // continues. Host cancellation reaches the thread through the Register callback above.
            _logger.LogTrace("Starting RabbitMQ producer thread.");
            new Thread(() => RunProducer(_tokenSource!.Token)).Start();
        }

        public override void Dispose()
        {
            _logger.LogTrace("Dispose method called.");
            Dispose(true);
        }

        // Implementation of Dispose pattern.
        private void Dispose(bool disposing)
        {
            // Repeated calls return here without doing anything.
            if (_isDisposed) return;

            _logger.LogTrace("Disposing RabbitMqReceiverService.");
            // Dispose managed state (managed objects).
            if (_tokenSource != default)
            {
                _logger.LogTrace("Cancelling and disposing of token source.");
                // Cancelling ends the wait in RunUntilCanceledAsync and the outer producer loop,
                // and stops CreateFactory after its current sleep.
                _tokenSource.Cancel();
                _tokenSource.Dispose();
                // Cleared so a later call skips this block.
                _tokenSource = default;
            }

            _isDisposed = true;
            _logger.LogTrace("RabbitMqReceiverService disposed.");
        }
    }
}
