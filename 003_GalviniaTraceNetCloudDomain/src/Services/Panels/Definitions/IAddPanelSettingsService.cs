/*
 * Declares AddSetting twice, finding the panel either by a string external id or by a Genesis
 * panel Guid. The map is keyed by (EmbryxPanelSetting, zone number byte), so one setting type can
 * repeat across zones.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface IAddPanelSettingsService
	{
		void AddSetting(string controllerExternalId,
			IReadOnlyDictionary<(EmbryxPanelSetting SettingType, byte ZoneNumber), UnitValue> settings);

		void AddSetting(Guid genesisPanelId,
			IReadOnlyDictionary<(EmbryxPanelSetting SettingType, byte ZoneNumber), UnitValue> settings);
	}
}
