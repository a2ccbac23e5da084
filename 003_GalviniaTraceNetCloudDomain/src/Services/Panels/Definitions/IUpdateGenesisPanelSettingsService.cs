/*
 * Declares UpdateSettings on an already loaded GenesisPanel. The map is keyed by
 * EmbryxPanelSetting alone, so each setting type appears at most once.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface IUpdateGenesisPanelSettingsService
	{
		void UpdateSettings(GenesisPanel panel,
			IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings);
	}
}
