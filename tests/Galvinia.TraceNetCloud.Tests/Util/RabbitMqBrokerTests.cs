/*
 * Runs the RabbitMQ submitter and receiver service from the utility services against a live
 * broker. The constructor declares a fresh topic exchange and builds a service provider around a
 * recording processor. Each test then publishes through the resolved IEmbryxMessageSubmitter, and
 * either runs the receiver until the processor has seen a message or reads a probe queue directly.
 * Queue depth and consumer count, read passively on the test's own channel, show whether messages
 * were acknowledged. Dispose removes the queue and exchange and closes the connection, so each
 * test works on names of its own.
 */
using System.Collections.Concurrent;
using Galvinia.Logging;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Tests.Shared;
using Galvinia.Util.Helpers;
using Galvinia.Util.Interfaces;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.IoC;
using Galvinia.Util.RabbitMQ;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Util;

/// <summary>
/// Needs the RabbitMQ broker on localhost:5672 (guest/guest) with its management plugin on 15672.
/// Each test uses its own exchange and queue and removes them afterwards.
/// </summary>
public sealed class RabbitMqBrokerTests : IDisposable
{
    /// <summary>
    /// Upper bound for both poll loops here, GetWithin and WaitForAsync; a test that reaches it
    /// fails with a TimeoutException instead of hanging.
    /// </summary>
    private static readonly TimeSpan WaitLimit = TimeSpan.FromSeconds(20);

    /// <summary>
    /// A new Guid for each instance, and xUnit builds one instance per test, so parallel or
    /// repeated runs do not share an exchange or queue.
    /// </summary>
    private readonly string _exchange = "util-test-" + Guid.NewGuid().ToString("N");
    private readonly string _queue = "util-test-" + Guid.NewGuid().ToString("N");
    /// <summary>
    /// Both sites are bound, so the broker does route othersite messages into the queue. Skipping
    /// them is left to the receiver, whose site id provider knows only testsite.
    /// </summary>
    private readonly string[] _topicFilters = { "testsite.#", "othersite.#" };
    private readonly ConnectionFactory _factory = new() { HostName = "localhost", Port = 5672, UserName = "guest", Password = "guest" };
    private readonly IConnection _connection;
    private readonly IModel _channel;
    private readonly RecordingProcessor _processor = new();
    private readonly ServiceProvider _services;

    public RabbitMqBrokerTests()
    {
        // Opening the connection in the constructor makes every test fail at once when no broker
        // listens on localhost:5672.
        _connection = _factory.CreateConnection();
        _channel = _connection.CreateModel();
        // The receiver declares the exchange passively, so it must exist first.
        _channel.ExchangeDeclare(_exchange, ExchangeType.Topic, durable: false, autoDelete: false);

        // AppSettings is built by round-tripping an anonymous object through JSON; the user name,
        // password and passphrase are stored in the form Encrypt produces.
        var appSettings = JObject.FromObject(new
        {
            MessageBrokerSettings = new MessageBrokerSettings
            {
                HostName = "localhost",
                Port = 5672,
                UserName = "guest".Encrypt()!,
                Password = "guest".Encrypt()!,
                NetworkRecoveryIntervalSeconds = 5,
                HeartbeatIntervalSeconds = 30,
                UseTls = false,
                CertPath = "",
                CertPassphrase = "".Encrypt()!
            }
        }).ToObject<AppSettings>()!;
        // One consumer thread, a prefetch of 10 and a one-second idle timeout; the queue, exchange
        // and filters are the same ones the tests pass to TryCreateQueue.
        var receiverSettings = new MessageReceiverSettings
        {
            QueueName = _queue,
            ExchangeName = _exchange,
            QueueTopicFilters = _topicFilters,
            MaxConsumerThreads = 1,
            MessagePreFetchCount = 10,
            MessageIdleTimeoutSeconds = 1
        };

        var services = new ServiceCollection();
        services.AddSingleton<ILogHelper>(new LogHelper());
        services.AddSingleton<IGenesisServerSettingsProvider>(new FixedSettingsProvider(appSettings));
        services.AddSingleton<IApplicationSettingsProvider>(new FixedApplicationSettingsProvider(receiverSettings));
        services.AddSingleton<ISiteIdProvider>(new TestSiteIdProvider());
        services.AddSingleton<IGatewayIdProvider>(new NoGatewayIdProvider());
        services.AddSingleton<IMessageConverter>(new RabbitMqMessageConverter());
        services.AddSingleton<IGalviniaMessageProcessor>(_processor);
        // No submitter is registered above, so the IEmbryxMessageSubmitter the tests resolve comes
        // from AddUtilityServices, together with the rest of what RabbitMqReceiverService is built
        // from.
        services.AddUtilityServices();
        _services = services.BuildServiceProvider();
    }

    [Fact]
    public async Task MessageOfTheSite_IsPublishedAndTakenOffTheQueue_OtherSiteSkipped()
    {
        // The queue exists before publishing, so both messages are already waiting when the
        // receiver starts, with the othersite one ahead of the testsite one.
        Assert.True(_factory.TryCreateQueue(_exchange, _queue, _topicFilters, out var createException), createException?.Message);
        var submitter = _services.GetRequiredService<IEmbryxMessageSubmitter>();
        Assert.True(submitter.TryPublishTransientMessage(
            new EmbryxMessage("othersite", "circuits", "00000000000000AB", "readings", "temperature", "{\"value\":\"1.0\"}"), out _));
        Assert.True(submitter.TryPublishTransientMessage(
            new EmbryxMessage("testsite", "circuits", "00000000000000AB", "readings", "temperature", "{\"value\":\"21.5\",\"units\":\"C\"}"), out _));

        // Waits for only one processed message; the 500 ms pause inside RunReceiverUntilAsync is
        // what lets a wrongly passed second message show up before Assert.Single.
        await RunReceiverUntilAsync(() => _processor.Received.Count >= 1);

        // The constructor's six arguments come back split: the routing token from the first, the
        // external id from the third, properties from the fifth, and Value from the payload's JSON
        // value field.
        var message = Assert.IsType<EmbryxMessage>(Assert.Single(_processor.Received));
        Assert.Equal("testsite", message.RoutingToken);
        Assert.Equal("00000000000000AB", message.ExternalId);
        Assert.Equal("temperature", message.Properties);
        Assert.Equal("21.5", message.Value);
        // Both messages were acknowledged: none went back to the queue when the consumer closed.
        Assert.Equal(0u, _channel.QueueDeclarePassive(_queue).MessageCount);
    }

    [Fact]
    public async Task MessageWhoseProcessingFails_IsRejectedWithoutRequeue()
    {
        // The processor records the message before it throws, so Received still shows the delivery
        // even though processing fails.
        _processor.Fail = true;
        Assert.True(_factory.TryCreateQueue(_exchange, _queue, _topicFilters, out var createException), createException?.Message);
        var submitter = _services.GetRequiredService<IEmbryxMessageSubmitter>();
        Assert.True(submitter.TryPublishTransientMessage(
            new EmbryxMessage("testsite", "circuits", "00000000000000AB", "readings", "temperature", "{\"value\":\"21.5\"}"), out _));

        await RunReceiverUntilAsync(() => _processor.Received.Count >= 1);

        // A requeued message would be redelivered during the 500 ms pause and counted again, or be
        // left in the queue. One receipt and an empty queue mean it was rejected without requeue.
        Assert.Single(_processor.Received);
        Assert.Equal(0u, _channel.QueueDeclarePassive(_queue).MessageCount);
    }

    [Fact]
    public void PersistentMessage_IsSentWithDeliveryModePersistent_TransientNot()
    {
        // A server-named, exclusive, auto-delete queue bound to testsite.#. It shows the published
        // properties without running the receiver, and the broker removes it once the connection
        // closes.
        var probeQueue = _channel.QueueDeclare("", durable: false, exclusive: true, autoDelete: true).QueueName;
        _channel.QueueBind(probeQueue, _exchange, "testsite.#");
        var submitter = _services.GetRequiredService<IEmbryxMessageSubmitter>();

        Assert.True(submitter.TryPublishPersistentMessage(
            new EmbryxMessage("testsite", "circuits", "00000000000000AB", "settings", "setPoint", "{\"value\":\"5\"}"), out _));
        Assert.True(submitter.TryPublishTransientMessage(
            new EmbryxMessage("testsite", "circuits", "00000000000000AB", "settings", "setPoint", "{\"value\":\"6\"}"), out _));

        // The queue is FIFO, so the first get returns the persistent message (DeliveryMode 2) and
        // the second returns the transient one (DeliveryMode 1).
        Assert.Equal(2, GetWithin(probeQueue).BasicProperties.DeliveryMode);
        Assert.Equal(1, GetWithin(probeQueue).BasicProperties.DeliveryMode);
    }

    /// <summary>
    /// Polls with BasicGet every 50 ms instead of consuming. autoAck removes each message it
    /// returns, so successive calls walk down the queue.
    /// </summary>
    private BasicGetResult GetWithin(string queue)
    {
        var deadline = DateTime.UtcNow + WaitLimit;
        while (DateTime.UtcNow < deadline)
        {
            var result = _channel.BasicGet(queue, autoAck: true);
            if (result != null)
            {
                return result;
            }
            Thread.Sleep(50);
        }
        throw new TimeoutException("No message arrived on " + queue);
    }

    /// <summary>
    /// Runs the receiver until the condition holds, stops it and waits until its consumer has left
    /// the queue, so unacknowledged messages would be back in the queue by then.
    /// </summary>
    private async Task RunReceiverUntilAsync(Func<bool> condition)
    {
        // A new receiver for each run, built from the provider so that its constructor
        // dependencies come from the registrations above.
        var receiver = ActivatorUtilities.CreateInstance<RabbitMqReceiverService>(_services);
        await receiver.StartAsync(CancellationToken.None);
        try
        {
            await WaitForAsync(condition, "the processor to receive the message");
            // Give a wrongly requeued message the chance to come back before stopping.
            await Task.Delay(500);
        }
        finally
        {
            // Stopping in finally keeps a failed wait from leaving a consumer on the queue that
            // Dispose then deletes.
            await receiver.StopAsync(CancellationToken.None);
            receiver.Dispose();
        }
        // MessageCount only means something after the consumer has gone, since unacknowledged
        // deliveries go back to the queue when the consumer's channel closes.
        await WaitForAsync(() => _channel.QueueDeclarePassive(_queue).ConsumerCount == 0, "the consumer to close");
    }

    /// <summary>
    /// The condition is checked before the deadline, so one that already holds returns at once.
    /// After that it is checked again every 100 ms until 20 seconds have passed.
    /// </summary>
    private static async Task WaitForAsync(Func<bool> condition, string what)
    {
        var deadline = DateTime.UtcNow + WaitLimit;
        while (!condition())
        {
            if (DateTime.UtcNow > deadline)
            {
                throw new TimeoutException("Timed out waiting for " + what);
            }
            await Task.Delay(100);
        }
    }

    public void Dispose()
    {
        // Deletes the queue whatever its consumers or contents, then the exchange; the services
        // are disposed last.
        _channel.QueueDelete(_queue, ifUnused: false, ifEmpty: false);
        _channel.ExchangeDelete(_exchange);
        _channel.Close();
        _connection.Close();
        _services.Dispose();
    }

    /// <summary>
    /// Fail is set by the test before the receiver starts, and is read in ProcessMessage for each
    /// message.
    /// </summary>
    private sealed class RecordingProcessor : IGalviniaMessageProcessor
    {
        public ConcurrentQueue<GalviniaMessage> Received { get; } = new();
        public bool Fail { get; set; }

        public void ProcessMessage(GalviniaMessage message)
        {
            Received.Enqueue(message);
            if (Fail)
            {
                throw new InvalidOperationException("processing failed");
            }
        }
    }

    private sealed class RabbitMqMessageConverter : IMessageConverter
    {
        /// <summary>
        /// Passes straight to ToGalviniaMessage, the mapping that RabbitMqMessageTests checks.
        /// </summary>
        public GalviniaMessage FromRabbitMqMessage(RabbitMqMessage message) => message.ToGalviniaMessage();
    }

    private sealed class FixedSettingsProvider(IAppSettings appSettings) : IGenesisServerSettingsProvider
    {
        public IAppSettings GetAppSettings() => appSettings;
        /// <summary>
        /// Only the app settings are provided; asking for config settings throws
        /// NotSupportedException.
        /// </summary>
        public IConfig GetConfigSettings() => throw new NotSupportedException();
    }

    private sealed class FixedApplicationSettingsProvider(IReceiverServiceSettings settings) : IApplicationSettingsProvider
    {
        public IReceiverServiceSettings ReceiverServiceSettings => settings;
    }

    /// <summary>
    /// Reports no gateway ids: an empty set, and null for every device.
    /// </summary>
    private sealed class NoGatewayIdProvider : IGatewayIdProvider
    {
        public HashSet<string> GetGatewayIds() => new();
        public string GetGatewayId(string externalId) => null!;
        public void SetRefreshGatewayId(string newGatewayId) { }
    }
}
