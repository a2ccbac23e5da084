/*
 * Declares a single operation that takes an Embryx heartbeat message.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.MessageReceiver.Services.Definitions;

public interface INetworkDeviceCommunicationMonitor
{
   void ProcessHeartbeat(EmbryxMessage message);
}
