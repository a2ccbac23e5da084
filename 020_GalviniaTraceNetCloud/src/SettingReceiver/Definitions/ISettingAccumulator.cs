/*
 * Declares a contract for adding SettingDto items and supplying a cancellation token.
 */
using System.Threading;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;

namespace Galvinia.TraceNetCloud.SettingReceiver.Definitions
{
    public interface ISettingAccumulator
    {
        void SetCancellationToken(CancellationToken cancellationToken);
        void AddSetting(SettingDto setting);
    }
}
