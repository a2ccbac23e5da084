/*
 * History-table counterpart of CurrentSetting: the same seven-field copy from IOpcSetting, stored
 * in its own table with its own identity key.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities
{
	public class SettingHistory : BaseSetting
	{
		/// <summary>
		/// A null newSetting throws at the first property read.
		/// </summary>
		public static SettingHistory FromIOpcSetting(IOpcSetting newSetting) => new SettingHistory()
					{
						DeviceId = newSetting.DeviceId,
						SettingTypeId = newSetting.SettingTypeId,
						DeviceIndex = newSetting.DeviceIndex,
						TagName = newSetting.TagName,
						Value = newSetting.Value,
						Units = newSetting.Units,
						Timestamp = newSetting.Timestamp,
					};
	}
}
