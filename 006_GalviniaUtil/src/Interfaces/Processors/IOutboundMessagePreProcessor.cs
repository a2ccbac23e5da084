/*
 * Takes an EmbryxMessage and returns the processed EmbryxMessage in its place.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors;

public interface IOutboundMessagePreProcessor
{
    EmbryxMessage ProcessMessage(EmbryxMessage message);
}
