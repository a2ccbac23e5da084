/*
 * Removes a circuit together with the sensors that belong to it. Sensors stored against the
 * circuit are split by whether the parent id in their external id matches the circuit's external
 * id: matching ones are deleted through the sensor delete service, and the rest only lose their
 * device-sensor mapping to this circuit. The circuit is then marked Removed, saved, has its
 * pending events collected, and is deleted, in that order. A CircuitDeletedEvent is collected only
 * when the repository reports that the delete succeeded.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using IDomainEventCollector = Galvinia.TraceNetCloud.Core.Domain.Events.IDomainEventCollector;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits
{
    public class DeleteCircuitService : IDeleteCircuitService
    {
        private readonly ICircuitRepository _circuitRepository;
        private readonly ISensorRepository _sensorRepository;
        private readonly IDeleteSensorService _deleteSensorService;
        private readonly IDomainEventCollector _eventCollector;
        private readonly IRemoveDeviceSensorMappingService _removeDeviceSensorMappingService;

        public DeleteCircuitService(ICircuitRepository circuitRepository, ISensorRepository sensorRepository, IDeleteSensorService deleteSensorService, IDomainEventCollector eventCollector, IRemoveDeviceSensorMappingService removeDeviceSensorMappingService)
        {
            _circuitRepository = circuitRepository;
            _sensorRepository = sensorRepository;
            _deleteSensorService = deleteSensorService;
            _eventCollector = eventCollector;
            _removeDeviceSensorMappingService = removeDeviceSensorMappingService;
        }

        /// <summary>
        /// Loads the circuit and hands it to the other overload, whose null check turns an unknown
        /// id into a silent no-op.
        /// </summary>
        public void DeleteCircuit(Guid circuitId)
        {
            DeleteCircuit(_circuitRepository.GetById(circuitId, true));
        }

        public void DeleteCircuit(CircuitBase circuit)
        {
            if (circuit == null)
            {
                return;
            }

            // Splits the sensors into true (the circuit's parent id equals circuit.ExternalId,
            // compared as a case-sensitive string) and false (every other sensor found for this
            // circuit). A lookup yields an empty sequence for a key with no entries, so either
            // loop below simply does nothing when its group is empty.
            ILookup<bool, SensorBase> sensorsInThisCircuit = _sensorRepository.FindByCircuitId(circuit.CircuitId).ToLookup(ts =>
                new EmbryxId(ts.ExternalId).ParentId.ToString().Equals(circuit.ExternalId));

            foreach (SensorBase sensor in sensorsInThisCircuit[true])
            {
                _deleteSensorService.DeleteSensor(sensor);
            }

            // These sensors are kept and only their mapping to this circuit is removed, keyed by
            // circuit and sensor id.
            foreach (SensorBase sensor in sensorsInThisCircuit[false])
            {
                _removeDeviceSensorMappingService.RemoveExistingDeviceSensorMapping(circuit.CircuitId, sensor.SensorId);
            }

            // The status change and the Update that saves it come before the delete, so the events
            // raised by the change are gathered while the circuit record still exists.
            circuit.ChangeRegistrationStatus(DeviceRegistrationStatus.Removed);
            
            _circuitRepository.Update(circuit);

            _eventCollector.CollectDomainEvents(circuit);
            
            // Delete returns false when nothing was removed, and in that case no deleted event is
            // raised.
            if (_circuitRepository.Delete(circuit.CircuitId))
            {
                _eventCollector.Collect(new CircuitDeletedEvent(circuit));
            }
        }
    }
}
