/*
 * Acknowledges active alarms at one device index of a circuit. AcknowledgeAlarm rejects indexes
 * above a byte and returns silently when the circuit or its controller is missing or the
 * controller lacks acknowledgement support. Alarm types that IsLocalAlarm reports as local are
 * acknowledged and recorded as a new alarm state; all other types only get a request. Both paths
 * pass each alarm's pending events to the collector.
 */
using System;
using System.Linq;

using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Alarms;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Services.Alarms
{
    public class RequestAlarmAcknowledgementService : IRequestAlarmAcknowledgementService
    {
        readonly IAlarmRepository _alarmRepository;
        readonly IDomainEventCollector _domainEventCollector;
        readonly ICircuitRepository _circuitRepository;
        readonly IControllerRepository _controllerRepository;
        /// <summary>
        /// Used only on the local path, to record each alarm's state after acknowledgement.
        /// </summary>
        readonly IAddAlarmStateService _addAlarmStateService;

        public RequestAlarmAcknowledgementService(IAlarmRepository alarmRepository, IDomainEventCollector domainEventCollector, ICircuitRepository circuitRepository, IControllerRepository controllerRepository, IAddAlarmStateService addAlarmStateService)
        {
            _alarmRepository = alarmRepository;
            _domainEventCollector = domainEventCollector;
            _circuitRepository = circuitRepository;
            _controllerRepository = controllerRepository;
            _addAlarmStateService = addAlarmStateService;
        }

        public void AcknowledgeAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType embryxAlarmType)
        {
            // Only values above 255 are rejected: 256 throws, 255 passes. Unlike the lookups
            // below, this check throws instead of returning.
            if (deviceIndex > Byte.MaxValue)
                throw new ArgumentException($"Value for Device Index must fit in a byte. {deviceIndex} is too big.", nameof(deviceIndex));

            if (!_circuitRepository.Exists(deviceId))
                return;

            var circuit = _circuitRepository.GetById(deviceId);

            if (!_controllerRepository.Exists(circuit.ControllerId))
                return;

            var controller = _controllerRepository.GetById(circuit.ControllerId);

            if (!controller.DeviceSupportsAlarmAcknowledgement)
                return;

            // Local types are acknowledged on the alarm itself and recorded; all other types only
            // call RequestAlarmAcknowledgement, and no state is recorded.
            if (embryxAlarmType.IsLocalAlarm())
                DoAckAlarm(deviceId, deviceIndex, embryxAlarmType);
            else
                DoRequestAlarmAcknowledgement(deviceId, deviceIndex, embryxAlarmType);
        }

        /// <summary>
        /// The default alarm type acts as a wildcard that matches every active alarm at the index;
        /// any other type must match exactly. Example: the default type with index 2 selects all
        /// alarms at index 2.
        /// </summary>
        void DoAckAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType embryxAlarmType)
        {
            //Dev Note: ToList() because we're modifying the list.
            var alarmsForDevice = _alarmRepository.GetActiveAlarmsForDevice(deviceId)
                                                  .Where(o => (o.Type == embryxAlarmType || embryxAlarmType == default(EmbryxAlarmType))
                                                           && o.DeviceIndex == deviceIndex)
                                                  .ToList();
            foreach (var alarm in alarmsForDevice)
            {
                var lastEventRecorded = DateTimeOffset.UtcNow;

                alarm.Ack(deviceId, lastEventRecorded);

                // Runs after Ack, so it records the alarm's State and other fields as they are
                // after that call.
                _addAlarmStateService.AddAlarmState(alarm.ExternalId, deviceId, alarm.Type, alarm.State, alarm.EventDate, alarm.DeviceIndex);

                // Collected last, after Ack and the state record, so any events Ack queued on the
                // alarm are passed on.
                _domainEventCollector.Collect(alarm.GetPendingEvents());
            }
        }

        /// <summary>
        /// Same wildcard filter as DoAckAlarm, but each alarm only gets RequestAlarmAcknowledgement
        /// with a fresh timestamp and no alarm state entry.
        /// </summary>
        void DoRequestAlarmAcknowledgement(Guid deviceId, int deviceIndex, EmbryxAlarmType embryxAlarmType)
        {
            //Dev Note: ToList() because we're modifying the list.
            var alarmsForDevice = _alarmRepository.GetActiveAlarmsForDevice(deviceId)
                                                  .Where(o => (o.Type == embryxAlarmType || embryxAlarmType == default(EmbryxAlarmType))
                                                           && o.DeviceIndex == deviceIndex)
                                                  .ToList();
            foreach (var alarm in alarmsForDevice)
            {
                var lastEventRecorded = DateTimeOffset.UtcNow;

                alarm.RequestAlarmAcknowledgement(lastEventRecorded);

                _domainEventCollector.Collect(alarm.GetPendingEvents());
            }
        }
    }
}
