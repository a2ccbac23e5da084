/*
 * Holds one row returned by the setting upsert query, mapped by column name, and serves as the
 * body posted as a setting change event.
 */
namespace Galvinia.TraceNetCloud.SettingReceiver.Caches
{
	public class SettingChangeMessage
	{
		public Guid DeviceId {get;set;}
		public string DeviceName {get;set;}
		public string DeviceType {get;set;}
		public int DeviceIndex {get;set;}
		public string ExternalId {get;set;}
		public string SettingType {get;set;}
		public string CurrentValue {get;set;}
		public string RequestedValue {get;set;}
		public string Unit {get;set;}
	}
}
