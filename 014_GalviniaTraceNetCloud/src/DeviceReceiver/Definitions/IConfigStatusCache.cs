/*
 * Declares a cache with one operation that takes a device message and returns a bool.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Definitions
{
    public interface IConfigStatusCache
    {
        bool AddOrUpdate(EmbryxMessage message);
    }
}
