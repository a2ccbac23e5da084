/*
 * Immutable query message carrying only a device id, set once by the constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

public class GetSettingsByDeviceIdQuery : IQuery
{
   public GetSettingsByDeviceIdQuery(Guid deviceId)
   {
      DeviceId = deviceId;
   }

   public Guid DeviceId { get; }
}
