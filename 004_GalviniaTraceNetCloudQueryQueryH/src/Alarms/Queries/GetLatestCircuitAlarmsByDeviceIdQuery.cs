/*
 * Carries the device id that the latest-circuit-alarms handler filters live alarms on.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Queries;

public class GetLatestCircuitAlarmsByDeviceIdQuery : IQuery
{
    public GetLatestCircuitAlarmsByDeviceIdQuery(Guid deviceId)
    {
        DeviceId = deviceId;
    }

    public Guid DeviceId { get; }
}
