/*
 * The queue, exchange, topic filter, threading, prefetch and timing members shared by the
 * receiver, health monitor, OPC, virtual controller and web settings classes. Each of those
 * classes defaults the two second-based intervals to 300 and 600.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

public interface IReceiverServiceSettings
{
    string QueueName { get; set; }
    string ExchangeName { get; set; }
    IEnumerable<string> QueueTopicFilters { get; set; }
    ushort MaxConsumerThreads { get ; set; }
    bool ProcessGatewayMessages { get; set; }
    ushort MessagePreFetchCount { get; set; }
    bool SendRestMessages { get; set; }
    ushort HeartbeatIntervalSeconds { get; set; }
    ushort MessageIdleTimeoutSeconds { get; set; }
}
