/*
 * Declares a processor that takes one device message at a time and returns nothing.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Definitions;

public interface IConfigStatusMessageProcessor
{
    void ProcessMessage(EmbryxMessage message);
}
