/*
 * Declares UpdateSettings for a panel found by Guid, taking one UnitValue per EmbryxPanelSetting.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface IUpdatePanelSettingsService
	{
		void UpdateSettings(Guid panelId,
			IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> settings);
	}
}
