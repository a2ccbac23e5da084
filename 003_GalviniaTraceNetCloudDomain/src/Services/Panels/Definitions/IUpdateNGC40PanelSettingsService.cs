/*
 * Declares UpdateSettings on an already loaded NGC40Panel. The map is keyed by EmbryxPanelSetting
 * alone, so each setting type appears at most once.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface IUpdateNGC40PanelSettingsService
	{
        void UpdateSettings(NGC40Panel panel, IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings);
    }
}
