/*
 * Immutable query message pairing a device type with a setting type given as text; both are fixed
 * by the constructor and exposed read-only.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

public class GetSettingOptionsByControllerTypeAndSettingTypeQuery : IQuery
{
   public GetSettingOptionsByControllerTypeAndSettingTypeQuery(DeviceType deviceType, string settingType)
   {
      DeviceType = deviceType;
      SettingType = settingType;
   }

   public DeviceType DeviceType { get; }
   public string SettingType { get; }
}
