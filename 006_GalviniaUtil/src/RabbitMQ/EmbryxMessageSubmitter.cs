/*
 * Publishes Embryx messages and raw byte arrays to a RabbitMQ exchange named by the receiver
 * service settings, using the message topic or the given topic as routing key. The public
 * transient and persistent methods only choose a delivery mode and forward to three private
 * workers. One connection and channel are shared by all calls under a single lock; they are opened
 * on the first publish and rebuilt whenever the channel is found closed. Publishing failures are
 * caught, logged and handed back as a false result with an out exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RabbitMQ.Client;
using Newtonsoft.Json;
using ServiceStack;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;

namespace Galvinia.Util.RabbitMQ
{
    public class EmbryxMessageSubmitter : IEmbryxMessageSubmitter
    {
        private readonly ILogHelper _logger;
        private readonly IOutboundMessagePreProcessor _messagePreProcessor;
        private readonly MessageBrokerSettings _messageBrokerSettings;
        private readonly IReceiverServiceSettings _receiverServiceSettings;
        /// <summary>
        /// Guards the connection, channel and both property sets; RenewBrokerConnection takes it
        /// again while a publish already holds it, which works because a C# lock is reentrant on
        /// the same thread.
        /// </summary>
        private readonly object _connectionLock = new object();
        private readonly ConnectionFactory _factory;
        private IConnection _connection;
        private IModel _channel;
        /// <summary>
        /// Both property sets are created from the current channel and replaced together with it on
        /// every renewal.
        /// </summary>
        private IBasicProperties _transientMessageProperties;
        private IBasicProperties _persistentMessageProperties;

        /// <summary>
        /// Settings are read once here and the factory is built, but no connection is opened until
        /// the first publish; user name, password and certificate passphrase pass through Decrypt
        /// before the factory gets them.
        /// </summary>
        public EmbryxMessageSubmitter(ILogHelper logger,
            IGenesisServerSettingsProvider genesisServerSettingsProvider,
            IApplicationSettingsProvider applicationSettingsProvider,
            IOutboundMessagePreProcessor messagePreProcessor)
        {
            _logger = logger;
            _messagePreProcessor = messagePreProcessor;
            _receiverServiceSettings = applicationSettingsProvider.ReceiverServiceSettings;
            
            _messageBrokerSettings = genesisServerSettingsProvider.GetAppSettings().MessageBrokerSettings;
            
            _factory = new ConnectionFactory
            {
                HostName = _messageBrokerSettings.HostName,
                Port = _messageBrokerSettings.Port,
                UserName = _messageBrokerSettings.UserName.Decrypt(),
                Password = _messageBrokerSettings.Password.Decrypt(),
                Ssl = new SslOption
                {
                    Enabled = _messageBrokerSettings.UseTls,
                    ServerName = _messageBrokerSettings.HostName,
                    CertPath = _messageBrokerSettings.CertPath,
                    CertPassphrase = _messageBrokerSettings.CertPassphrase.Decrypt()
                }
            };
        }

        public bool TryPublishTransientMessage(EmbryxMessage message, out Exception ex)
        {
            return TryPublishMessage(message, out ex, false);
        }

        public bool TryPublishTransientMessages(IEnumerable<EmbryxMessage> messages, out Exception ex)
        {
            return TryPublishMessages(messages, out ex, false);
        }

        public bool TryPublishTransientData(string topic, byte[] data, out Exception ex)
        {
            return TryPublishData(topic, data, out ex, false);
        }
        

        public bool TryPublishPersistentMessage(EmbryxMessage message, out Exception ex)
        {
            return TryPublishMessage(message, out ex);
        }

        public bool TryPublishPersistentMessages(IEnumerable<EmbryxMessage> messages, out Exception ex)
        {
            return TryPublishMessages(messages, out ex);
        }

        public bool TryPublishPersistentData(string topic, byte[] data, out Exception ex)
        {
            return TryPublishData(topic, data, out ex);
        }

        /// <summary>
        /// Builds the new connection, channel and properties in locals first and swaps the fields
        /// only after all succeed, so a failed connect leaves the old fields untouched and the
        /// exception reaches the caller's catch.
        /// </summary>
        private void RenewBrokerConnection()
        {
            lock (_connectionLock)
            {
                var connection = _factory.CreateConnection();
                var channel = connection.CreateModel();
                var transientMessageProperties = channel.CreateBasicProperties();
                // Delivery mode 1 is non-persistent in AMQP, delivery mode 2 persistent.
                transientMessageProperties.DeliveryMode = 1;
                var persistentMessageProperties = channel.CreateBasicProperties();
                persistentMessageProperties.DeliveryMode = 2;
                var oldConnection = _connection;
                var oldChannel = _channel;
                _connection = connection;
                _channel = channel;
                _transientMessageProperties = transientMessageProperties;
                _persistentMessageProperties = persistentMessageProperties;
                // The old channel and connection are closed only after the swap, so the fields
                // never point at a disposed object.
                oldChannel?.Close();
                oldChannel?.Dispose();
                oldConnection?.Close();
                oldConnection?.Dispose();
            }
        }

        private bool TryPublishMessage(EmbryxMessage message, out Exception ex, bool persistentMessage = true)
        {
            // The payload is taken from the incoming message before preprocessing, so an explicit
            // payload there is what gets sent; only a blank one is rebuilt from the processed
            // message.
            var payload = message.Payload;
            try
            {
                message = _messagePreProcessor.ProcessMessage(message);

                //Due to pre-process routing the message is null
                if (message is null)
                {
                    ex = null;
                    return true;
                }
                
                // Example: blank Payload with Unit "kg" gives EmbryxTimestampedUnitValue(Value,
                // "kg"); with an empty Unit it gives EmbryxTimestampedValue(Value); either is
                // wrapped in EmbryxPayload and serialized to JSON.
                if (string.IsNullOrWhiteSpace(payload))
                {
                    object payloadData;
                    if (!message.Unit.IsNullOrEmpty())
                    {
                        payloadData = new EmbryxTimestampedUnitValue(message.Value, message.Unit);
                    }
                    else
                    {
                        payloadData = new EmbryxTimestampedValue(message.Value);
                    }

                    var embryxPayload = new EmbryxPayload(payloadData);
                    payload = JsonConvert.SerializeObject(embryxPayload);
                }

                _logger.LogTrace($"Attempting to send message to RabbitMQ: {message.Topic} {{{payload}}}");
                var data = System.Text.Encoding.UTF8.GetBytes(payload);
                lock (_connectionLock)
                {
                    // A null channel (first publish) or a closed one triggers renewal inside the
                    // lock, so no other thread publishes on a half-swapped channel.
                    if (_channel?.IsClosed ?? true)
                    {
                        RenewBrokerConnection();
                    }
                    // Chosen after any renewal, so the very first publish has its properties too.
                    var properties = persistentMessage ? _persistentMessageProperties : _transientMessageProperties;
                    // Publishes to the configured exchange with the topic as routing key.
                    _channel.BasicPublish(_receiverServiceSettings.ExchangeName, message.Topic,
                        properties, data);
                }
                ex = null;
            }
            catch (Exception e)
            {
                ex = e;
                _logger.LogException($"Failed to send message to RabbitMQ: {message.Topic} {{{payload}}}", e);
            }

            return ex is null;
        }

        /// <summary>
        /// A null sequence is reported through ex, not thrown. Every message is attempted even
        /// after a failure; e.g. three messages where the second fails still publish the first and
        /// third, then return false with an AggregateException holding one inner exception. An
        /// empty sequence returns true.
        /// </summary>
        private bool TryPublishMessages(IEnumerable<EmbryxMessage> messages, out Exception ex, bool persistentMessage = true)
        {
            if(messages is null)
            {
                ex = new ArgumentNullException(nameof(messages));
                return false;
            }
            
            ex = null;
            var exceptions = new List<Exception>();

            // Materialized once so the caller's sequence is enumerated a single time.
            var messageList = messages.ToList();
            
            messageList.ForEach(message =>
            {
                if (!TryPublishMessage(message, out var e, persistentMessage))
                {
                    exceptions.Add(e ?? new Exception("Unknown Exception"));
                }
            });
            
            if (exceptions.Any())
            {
                ex = new AggregateException(exceptions.ToArray());
            }

            return ex is null;
        }

        /// <summary>
        /// The bytes go out as given, with no preprocessing or payload building; the trace log
        /// records only their length.
        /// </summary>
        private bool TryPublishData(string topic, byte[] data, out Exception ex, bool persistentMessage = true)
        {
            try
            {
                _logger.LogTrace($"Attempting to send message to RabbitMQ: {topic} {{Data Length: {data.Length}}}");
                
                lock (_connectionLock)
                {
                    if (_channel?.IsClosed ?? true)
                    {
                        RenewBrokerConnection();
                    }
                    var properties = persistentMessage ? _persistentMessageProperties : _transientMessageProperties;
                    _channel.BasicPublish(_receiverServiceSettings.ExchangeName, topic, properties, data);
                }
                ex = null;
            }
            catch (Exception e)
            {
                ex = e;
                _logger.LogException($"Failed to send message to RabbitMQ: {topic} {{Data Length: {data.Length}}}", e);
            }

            return ex is null;
        }
    }
}
