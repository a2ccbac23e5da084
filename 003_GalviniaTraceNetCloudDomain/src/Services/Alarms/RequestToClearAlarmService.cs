/*
 * Asks active alarms at one device index of a circuit to clear. ClearAlarm rejects indexes above a
 * byte and returns silently when the circuit or its controller is missing. Unlike acknowledgement,
 * it does not check controller support or treat local alarms separately. Each matching alarm gets
 * a clear request, and its pending events go to the collector.
 */
using System;
using System.Linq;

using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Alarms;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Services.Alarms
{
    public class RequestToClearAlarmService : IRequestToClearAlarmService
    {
        readonly IAlarmRepository _alarmRepository;
        readonly IDomainEventCollector _domainEventCollector;
        readonly ICircuitRepository _circuitRepository;
        readonly IControllerRepository _controllerRepository;

        public RequestToClearAlarmService(IAlarmRepository alarmRepository,
                                          IDomainEventCollector domainEventCollector,
                                          ICircuitRepository circuitRepository,
                                          IControllerRepository controllerRepository)
        {
            _alarmRepository = alarmRepository;
            _domainEventCollector = domainEventCollector;
            _circuitRepository = circuitRepository;
            _controllerRepository = controllerRepository;
        }

        public void ClearAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType embryxAlarmType)
        {
            // Only indexes above 255 throw: 256 is rejected, while 255 and below continue.
            if (deviceIndex > Byte.MaxValue)
                throw new ArgumentException($"Value for Device Index must fit in a byte. {deviceIndex} is too big.", nameof(deviceIndex));

            if (!_circuitRepository.Exists(deviceId))
                return;

            // The circuit is fetched only for its ControllerId; the controller is checked for
            // existence but never loaded.
            var circuit = _circuitRepository.GetById(deviceId);

            if (!_controllerRepository.Exists(circuit.ControllerId))
                return;

            DoRequestToClearAlarm(deviceId, deviceIndex, embryxAlarmType);
        }

        /// <summary>
        /// The default alarm type matches every type at the index, so passing it requests a clear
        /// for all active alarms there; any other type must match exactly.
        /// </summary>
        void DoRequestToClearAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType embryxAlarmType)
        {
            //Dev Note: ToList() because we're modifying the list.
            var alarmsForDevice = _alarmRepository.GetActiveAlarmsForDevice(deviceId)
                                                  .Where(o => (o.Type == embryxAlarmType || embryxAlarmType == default(EmbryxAlarmType))
                                                           && o.DeviceIndex == deviceIndex)
                                                  .ToList();

            foreach (var alarm in alarmsForDevice)
            {
                // Each alarm gets its own UtcNow timestamp, taken just before its clear request.
                var lastEventRecorded = DateTimeOffset.UtcNow;

                alarm.RequestToClearAlarm(lastEventRecorded);

                _domainEventCollector.Collect(alarm.GetPendingEvents());
            }
        }
    }
}
