/*
 * Takes a GalviniaMessage and returns the processed GalviniaMessage in its place.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors;

public interface IInboundMessagePreProcessor
{
    GalviniaMessage ProcessMessage(GalviniaMessage message);
}
