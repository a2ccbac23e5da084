/*
 * Declares AddSettings for a device found by Guid. The map is keyed by EmbryxPanelSetting alone,
 * so each setting type appears at most once per call.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface IAddGenesisPanelSettingService
	{
		void AddSettings(Guid deviceId,
			IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> commandSettings);
	}
}
