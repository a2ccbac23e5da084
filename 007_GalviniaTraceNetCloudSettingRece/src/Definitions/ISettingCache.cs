/*
 * Contract for the change-detecting setting cache: record a message, reload all entries, or drop
 * one device's entries.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.SettingReceiver.Definitions
{
    public interface ISettingCache
    {
        bool AddOrUpdate(EmbryxMessage message);

        void InvalidateCache();

        void RemoveEntriesForDevice(string deviceAddress);
    }
}
