/*
 * Declares UpdateSettings with a map keyed by EmbryxNetworkDeviceSetting alone, with no index, so
 * each setting type appears at most once per call.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface IUpdateNetworkDeviceSettingsService
	{
		void UpdateSettings(Guid commandDeviceId, IReadOnlyDictionary<EmbryxNetworkDeviceSetting, UnitValue> commandSettings);
	}
}
