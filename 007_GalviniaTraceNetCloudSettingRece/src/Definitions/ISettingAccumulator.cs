/*
 * Contract for queueing settings for database storage, with a token that stops the background
 * loops.
 */
using Galvinia.TraceNetCloud.SettingReceiver.Caches;

namespace Galvinia.TraceNetCloud.SettingReceiver.Definitions;

public interface ISettingAccumulator
{
    void SetCancellationToken(CancellationToken cancellationToken);
    
    void AddSetting(SettingDto setting);
}
