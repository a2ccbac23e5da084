/*
 * Declares adding one setting, given as a (setting type, UnitValue, byte index) tuple, to a
 * network device found by external id.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface IAddNetworkDeviceSettingService
	{
		void AddSetting(string externalId, (EmbryxNetworkDeviceSetting settingType, UnitValue value, byte index) setting);
	}
}
