/*
 * Immutable query message carrying a device id plus an optional setting name, device index and
 * as-of date, all fixed by the constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

public class GetDeviceSettingsQuery : IQuery
{
   public GetDeviceSettingsQuery(Guid deviceId, string? settingName = null, int? deviceIndex = null, DateTimeOffset? asOfDate = null)
   {
      DeviceId = deviceId;
      SettingName = settingName;
      DeviceIndex = deviceIndex;
      AsOfDate = asOfDate;
   }

   public GetDeviceSettingsQuery(Guid deviceId, Enum setting, int? deviceIndex = null, DateTimeOffset? asOfDate = null)
   {
      DeviceId = deviceId;
      // The enum overload stores the member name from ToString, so callers can pass any setting
      // enum instead of its text.
      SettingName = setting.ToString();
      DeviceIndex = deviceIndex;
      AsOfDate = asOfDate;
   }

   public Guid DeviceId { get; }
   public string? SettingName { get; }
   public int? DeviceIndex { get; }
   public DateTimeOffset? AsOfDate { get; }
}
