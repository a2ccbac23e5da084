/*
 * Carries a request to clear one alarm, identified by internal device id, device index and alarm
 * type. The values are fixed at construction and cannot change afterward.
 */
using System;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands
{
    public class RequestToClearAlarmCommand : ICommand
    {
        public RequestToClearAlarmCommand(Guid deviceId, int deviceIndex, EmbryxAlarmType embryxAlarmType)
        {
            DeviceId = deviceId;
            DeviceIndex = deviceIndex;
            EmbryxAlarmType = embryxAlarmType;
        }

        public Guid DeviceId { get; }
        public int DeviceIndex { get; }
        public EmbryxAlarmType EmbryxAlarmType { get; }
    }
}
