/*
 * Builds once, on first use, a case-insensitive map from each flagged setting's normalized topic
 * property to its EmbryxCircuitSetting, so a message's Properties can be resolved to a setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Caches;

public static class SettingCache
{
    public static readonly IReadOnlyDictionary<string, EmbryxCircuitSetting> Settings;

    static SettingCache()
    {
        // Only enum values whose metadata sets IsEmbryxSetting are kept, and each key is
        // lowercased with every '.' and '/' removed before it is stored.
        Settings = Enum.GetValues<EmbryxCircuitSetting>().Cast<EmbryxCircuitSetting>().Where(o => o.EmbryxSettingMetadata()?.IsEmbryxSetting ?? false).ToList()
            .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars('.','/'), StringComparer.InvariantCultureIgnoreCase);
    }
}
