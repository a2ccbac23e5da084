/*
 * Stores and loads sensors through Entity Framework. Each sensor is kept as a Sensor row, a Device
 * row with the same id whose open EndDate marks the current external id, and DeviceSensorMapping
 * rows that tie it to circuits over a start/end date range. Every read goes through GetSensors: it
 * joins each sensor to its open device row, applies the filters it was given, and rebuilds a
 * CurrentSensor, GroundCurrentSensor or RTD. Insert writes the rows for a new sensor. Update
 * replays the sensor's pending events against tracked rows, and each of these two methods ends
 * with a single SaveChanges.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Domain.Events.DTMs;
using Galvinia.TraceNetCloud.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Events.Devices;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik;
using System.Globalization;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class SensorRepository : ISensorRepository
    {
        /// <summary>
        /// Each method asks the provider for CurrentContext when it runs, so the repository always
        /// works on whatever context the provider currently holds.
        /// </summary>
        private readonly IEfContextProvider _contextProvider;

        public SensorRepository(IEfContextProvider contextProvider)
        {
            _contextProvider = contextProvider;
        }

        /// <summary>
        /// Adds the device row, the sensor row and the circuit mappings to the context, then saves
        /// once so they commit together. SensorType stores the runtime class name, which GetSensors
        /// later matches with nameof, and RegistrationStatus stores the enum name, which GetSensors
        /// reads back with Enum.Parse.
        /// </summary>
        public void Insert(SensorBase newSensor)
        {
            var context = _contextProvider.CurrentContext;

            var sensorEfEntity = new SensorEF()
            {
                SensorId = newSensor.SensorId,
                SensorName = newSensor.SensorName,
                SensorType = newSensor.GetType().Name,
                RegistrationStatus = newSensor.RegistrationStatus.ToString()
            };

            context.Device.Add(DeviceHelper.AddDevice(newSensor.SensorId, newSensor.ExternalId, newSensor.GetType().Name));
            context.Sensor.Add(sensorEfEntity);

            // With no mapped devices, one mapping to CircuitId is written; otherwise one mapping
            // per entry in DevicesMapped is written and CircuitId is not used.
            if (!newSensor.DevicesMapped.Any())
            {
                context.DeviceSensorMapping.Add(AddSensorDeviceAssociation(newSensor));
            }
            else
            {
                var sensorDeviceMap = AddSensorDeviceAssociationList(newSensor);
                foreach (var aSensorDeviceMap in sensorDeviceMap)
                {
                    context.DeviceSensorMapping.Add(aSensorDeviceMap);
                }
            }

            context.SaveChanges();
        }

        /// <summary>
        /// StartDate is taken from DateTimeOffset.Now, which is local time, while the reads in
        /// GetSensors compare against UtcNow.
        /// </summary>
        private DeviceSensorMappingEF AddSensorDeviceAssociation(SensorBase sensor)
        {
            var deviceSensorMapping = new DeviceSensorMappingEF()
            {
                SensorId = sensor.SensorId,
                DeviceId = sensor.CircuitId,
                StartDate = DateTimeOffset.Now,
            };
                // The check is exact type equality, so only an object whose runtime type is RTD
                // itself gets a SensorIndex here.
                if (typeof(RTD) == sensor.GetType())
                {
                    // Reads two hex characters at positions 14 and 15 of ExternalId, so "0A" there
                    // gives index 10. An ExternalId shorter than 16 characters throws
                    // ArgumentOutOfRangeException, and non-hex text throws FormatException.
                    deviceSensorMapping.SensorIndex = int.Parse(sensor.ExternalId.Substring(14, 2), NumberStyles.HexNumber);
                }

            return deviceSensorMapping;
        }

        private List<DeviceSensorMappingEF> AddSensorDeviceAssociationList(SensorBase sensor)
        {
            var deviceSensorListMapping = new List<DeviceSensorMappingEF>();
            foreach (var sensorMapping in sensor.DevicesMapped)
            {
                var deviceSensorMapping = new DeviceSensorMappingEF()
                {
                    SensorId = sensor.SensorId,
                    DeviceId = sensorMapping.DeviceId,
                    StartDate = DateTimeOffset.Now,
                    SensorIndex = sensorMapping.SensorIndex
                };
                deviceSensorListMapping.Add(deviceSensorMapping);
            }

            return deviceSensorListMapping;
        }

        /// <summary>
        /// Closes every mapping of the sensor that is still open by stamping EndDate with the
        /// current time. It does not save, so the change is committed by the SaveChanges at the end
        /// of Update.
        /// </summary>
        private void TerminateSensorDeviceAssociation(Guid sensorId, EFContext context)
        {
            var associations = context.DeviceSensorMapping.Where(s => s.SensorId.Equals(sensorId) && s.EndDate == null).ToList();

            foreach (var association in associations)
            {
                association.EndDate = DateTimeOffset.Now;
                context.Entry(association).State = EntityState.Modified;
            }
        }

        /// <summary>
        /// Matching ignores case and looks only at open device rows. SingleOrDefault throws if more
        /// than one sensor matches.
        /// </summary>
        public SensorBase? GetByExternalId(string externalId)
        {
            return this.GetSensors(externalId: externalId).SingleOrDefault();
        }

        public IEnumerable<SensorBase> FindByCircuitId(Guid circuitId)
        {
            // GetSensors applies the circuit filter only when it is not null, so this call always
            // filters by the given circuit.
            var findByCircuitId = (Guid?)circuitId;
            return this.GetSensors(circuitId: findByCircuitId);
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the caller enumerates the result, and the
        /// context must still be usable at that time. The filters combine with AND; with every
        /// filter null, it yields every sensor that has an open device row.
        /// </summary>
        private IEnumerable<SensorBase?> GetSensors(string? externalId = null, Guid? sensorId = null, string? name = null, Guid? circuitId = null, bool loadChildren = true)
        {
            // Used below so that CircuitId comes from mappings with no EndDate or an EndDate after
            // 1970-01-01 UTC.
            DateTime utcEpoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            var context = _contextProvider.CurrentContext;
            // The correlated from with a Where acts as an inner join: a sensor without an open
            // device row is left out, and a sensor with two open device rows would appear twice.
            var sensorQuery = from sensor in context.Sensor
                              from device in context.Device.Where(d => d.DeviceId == sensor.SensorId && d.EndDate == null)
                              select new
                              {
                                  Sensor = sensor,
                                  Device = device
                              };

            if (externalId != null) sensorQuery = sensorQuery.Where(data => data.Device.ExternalId.ToLower() == externalId.ToLower());
            if (sensorId != null) sensorQuery = sensorQuery.Where(data => data.Sensor.SensorId == sensorId);
            if (name != null) sensorQuery = sensorQuery.Where(data => data.Sensor.SensorName == name);
            // Only open mappings (no EndDate) to the given circuit count toward this filter.
            if (circuitId != null) sensorQuery = sensorQuery.Where(data => context.DeviceSensorMapping.Any(m => m.SensorId == data.Sensor.SensorId && m.DeviceId == circuitId && m.EndDate == null));

            // CircuitId compares mapping SensorId with the device id, which the join made equal to
            // the sensor id. SingleOrDefault gives Guid.Empty when no mapping qualifies and throws
            // when more than one does.
            var sensorList = sensorQuery.Select(data => new
            {
                data.Sensor.SensorId,
                data.Sensor.SensorName,
                data.Device.SerialNumber,
                ExternalId = data.Device.ExternalId,
                Type = data.Sensor.SensorType,
                data.Sensor.RegistrationStatus,
                data.Sensor.IsAvailable,
                CircuitId = context.DeviceSensorMapping.Where(d => d.SensorId == data.Device.DeviceId && (d.EndDate == null || d.EndDate > utcEpoch)).Select(d => d.DeviceId).SingleOrDefault(),
            }).ToList();

            // Returns an empty sequence before the mapping table is loaded.
            if (sensorList.Count == 0)
            {
                yield break;
            }

            string?[] sensorTypeNames = sensorList.Select(l => l.Type).Distinct().ToArray()!;

            // When loadChildren is true, this loads every mapping active right now for all
            // sensors, not just those in sensorList, grouped by SensorId. A mapping whose
            // StartDate is still in the future is left out. When loadChildren is false, the
            // dictionary is empty, so each sensor gets an empty DevicesMapped.
            IDictionary<Guid, List<DeviceSensorMapping>> childCircuitDictionary =
            loadChildren ? context.DeviceSensorMapping
                            .Where(dts => dts.StartDate <= DateTimeOffset.UtcNow && (dts.EndDate == null || dts.EndDate > DateTimeOffset.UtcNow))
                            .GroupBy(dts => dts.SensorId)
                            .ToDictionary(dsm => dsm.Key, dsm => dsm.Select(sm => new DeviceSensorMapping(sm.DeviceId, sm.SensorId, sm.SensorIndex)).ToList())
                : new();

            foreach (var sensorRow in sensorList)
            {
                // Rows with any other stored type name are skipped without error, so the switch
                // default below is reached only for RTD.
                if (sensorRow.Type is not (nameof(CurrentSensor) or nameof(GroundCurrentSensor) or nameof(RTD))) continue;

                // Throws if the stored text is not a DeviceRegistrationStatus name.
                var registrationStatus = Enum.Parse<DeviceRegistrationStatus>(sensorRow.RegistrationStatus);

                // Gives this sensor's active mappings, or an empty list if it has none or children
                // were not loaded.
                var loadAllDevicesMapped = childCircuitDictionary.Where(p => p.Key == sensorRow.SensorId).SelectMany(s => s.Value).ToList();

                SensorBase? sensor = sensorRow.Type switch
                {
                    nameof(CurrentSensor) => new CurrentSensor(sensorRow.SensorId, sensorRow.CircuitId, sensorRow.SensorName, sensorRow.ExternalId, registrationStatus, sensorRow.IsAvailable, loadAllDevicesMapped),
                    nameof(GroundCurrentSensor) => new GroundCurrentSensor(sensorRow.SensorId, sensorRow.CircuitId, sensorRow.SensorName, sensorRow.ExternalId, registrationStatus, sensorRow.IsAvailable, loadAllDevicesMapped),
                    _ => new RTD(sensorRow.SensorId, sensorRow.CircuitId, sensorRow.SensorName, sensorRow.ExternalId, registrationStatus, sensorRow.IsAvailable, loadAllDevicesMapped)
                };

                yield return sensor;
            }
        }

        public SensorBase? GetById(Guid sensorId, bool loadChildren)
        {
            // With loadChildren false, the sensor comes back with an empty DevicesMapped.
            return this.GetSensors(sensorId: sensorId, loadChildren: loadChildren).SingleOrDefault();
        }

        public SensorBase? GetByName(string entityName)
        {
            return this.GetSensors(name: entityName).SingleOrDefault();
        }

        public bool Delete(Guid sensorId)
        {
            // The work is left to DeviceHelper, and no mapping rows are changed here.
            return DeviceHelper.TerminateDevice(_contextProvider, sensorId);
        }

        public IEnumerable<SensorBase?> GetAll()
        {
            // The sequence is lazy; the query runs each time it is enumerated.
            return this.GetSensors();
        }

        /// <summary>
        /// Loose events are not taken here; Update stores the changes from the entity's pending events.
        /// </summary>
        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true only when the sensor has a device row with no EndDate. The Select does not
        /// change the result of Any.
        /// </summary>
        public bool Exists(Guid sensorId)
        {
            var context = _contextProvider.CurrentContext;

            return context.Sensor
            .Join(
                context.Device, // Join with devices
                s => s.SensorId,
                d => d.DeviceId,
                (s, d) => new { s, d }
            )
            .Where(x => x.s.SensorId == sensorId && !x.d.EndDate.HasValue)
            .Select(x => new
            {
                x.d.ExternalId
            })
            .Any();
        }

        /// <summary>
        /// Matching ignores case, as in GetByExternalId.
        /// </summary>
        public bool Exists(string externalId)
        {
            externalId = externalId?.ToLower();

            var context = _contextProvider.CurrentContext;

            return context.Sensor
            .Join(
                context.Device, // Join with devices
                s => s.SensorId,
                d => d.DeviceId,
                (s, d) => new { s, d }
            )
            .Where(x => x.d.ExternalId.ToLower() == externalId.ToLower() && !x.d.EndDate.HasValue)
            .Select(x => new {
                ExternalId = x.d.ExternalId
            })
            .Any();
        }

        /// <summary>
        /// Returns without doing anything for null or when the sensor reports no changes. A sensor
        /// that is not stored yet is inserted only if a created event is pending; in that case its
        /// other events are not replayed.
        /// </summary>
        public void Update(SensorBase sensor)
        {
            if (sensor == null || !sensor.HasChanges) return;

            if (!Exists(sensor.SensorId))
            {
                if (sensor.GetPendingEvents().OfType<CurrentSensorCreatedEvent>().Any()
                    || sensor.GetPendingEvents().OfType<GroundCurrentSensorCreatedEvent>().Any()
                    || sensor.GetPendingEvents().OfType<RtdCreatedEvent>().Any())
                {
                    Insert(sensor);
                    return;
                }
                else
                    throw new EntityNotFoundException($"{sensor.GetType().Name} with ID {sensor.SensorId} was not found");
            }

            var context = _contextProvider.CurrentContext;

            // Exists has already confirmed an open device row; Single still throws if there is
            // more than one.
            var deviceEfEntity = context.Device.Single(o => o.DeviceId == sensor.SensorId && !o.EndDate.HasValue);
            var sensorEfEntity = context.Sensor.Single(s => s.SensorId.Equals(sensor.SensorId));

            // Stored settings are keyed by the setting type name and DeviceIndex; ToDictionary
            // throws if two settings share both.
            var dbSettings = DeviceHelper.GetDeviceSettings(_contextProvider, new List<System.Guid>() { sensor.SensorId });
            var sensorSettingDict = dbSettings.ToDictionary(o => (o.SettingType, o.DeviceIndex));

            // The sensor's own events come first, then the events of each mapped device, and they
            // are applied in that order.
            List<IDomainEvent> events = sensor.GetPendingEvents().ToList();
            foreach (DeviceSensorMapping dsm in sensor.DevicesMapped)
            {
                events.AddRange(dsm.GetPendingEvents());
            }

            foreach (var anEvent in events)
            {
                switch (anEvent)
                {
                    case SensorNameChangedEvent sensorNameChanged:
                        // The new name is applied only if the stored name still equals OldName.
                        // With "A" stored and an event from "A" to "B", the name becomes "B"; with
                        // "C" stored, the event is ignored.
                        if (sensorEfEntity.SensorName == sensorNameChanged.OldName)
                        {
                            sensorEfEntity.SensorName = sensorNameChanged.NewName;
                            context.Entry(sensorEfEntity).State = EntityState.Modified;
                        }
                        break;
                    case SensorSerialNumberChangedEvent sensorSerialNumberChangedEvent:
                        // On a match, the current device row is closed and a new one is added with
                        // the new external id. Later events in this loop still see the closed row
                        // through deviceEfEntity.
                        if(Equals(deviceEfEntity.ExternalId, sensorSerialNumberChangedEvent.OldEmbryxId?.ToString()))
                        {
                            var newEmbryxEntity = sensorSerialNumberChangedEvent.NewEmbryxId;
                            deviceEfEntity.EndDate = DateTimeOffset.UtcNow;
                            context.Entry(deviceEfEntity).State = EntityState.Modified;
                            
                            context.Device.Add(DeviceHelper.AddDevice(sensor.SensorId, newEmbryxEntity!.ExternalId, sensor.GetType().Name));
                        }
                        break;
                    case SensorRegistrationStatusChangedEvent sensorRegistrationStatusChanged:
                        // The guard compares against the event's OldValue, but the value written
                        // is the sensor's current RegistrationStatus.
                        if (sensorEfEntity.RegistrationStatus == sensorRegistrationStatusChanged.OldValue.ToString())
                        {
                            sensorEfEntity.RegistrationStatus = sensor.RegistrationStatus.ToString();
                            context.Entry(sensorEfEntity).State = EntityState.Modified;
                        }
                        break;
                    // Both a mapping removal and a sensor deletion close every open mapping for
                    // the SensorId carried by the event.
                    case DeviceSensorMappingRemovedEvent deviceSensorsRemoved:
                        TerminateSensorDeviceAssociation(deviceSensorsRemoved.SensorId, context);
                        break;
                    case SensorDeletedEvent sensorDeleted:
                        TerminateSensorDeviceAssociation(sensorDeleted.SensorId, context);
                        break;
                    case SensorSettingChangeRequestedEvent sensorSettingChanged:
                        string settingTypeStr = sensorSettingChanged.SettingType.ToString();
                        // If no stored setting matches, settingToUpdate stays null and is passed
                        // on as null.
                        sensorSettingDict.TryGetValue((settingTypeStr, sensorSettingChanged.DeviceIndex), out var settingToUpdate);
                        DeviceHelper.UpdateDeviceSetting(_contextProvider, sensor.SensorId, settingToUpdate, settingTypeStr
                            , sensorSettingChanged.CurrentValue, sensorSettingChanged.RequestedValue
                            , sensorSettingChanged.Unit, sensorSettingChanged.DeviceIndex);
                        break;
                    case SensorSettingChangedEvent sensorSettingChanged:
                        string settingTypeStr2 = sensorSettingChanged.SettingType.ToString();
                        // This event passes NewValue for both the current and the requested value,
                        // so both carry the same value.
                        sensorSettingDict.TryGetValue((settingTypeStr2, sensorSettingChanged.DeviceIndex), out var settingToUpdateEF);
                        DeviceHelper.UpdateDeviceSetting(_contextProvider, sensor.SensorId, settingToUpdateEF, settingTypeStr2
                            , sensorSettingChanged.NewValue, sensorSettingChanged.NewValue
                            , sensorSettingChanged.Unit, sensorSettingChanged.DeviceIndex);
                        break;
                    case DeviceAvailabilityChangedEvent deviceAvailabilityChanged:
                        // Availability is set only when the event's DeviceId is this sensor's id.
                        if (sensorEfEntity.SensorId.Equals(deviceAvailabilityChanged.DeviceId))
                        {
                            sensorEfEntity.IsAvailable = deviceAvailabilityChanged.NewStatus;
                        }
                        break;
                    case SensorExternalIdChangedEvent sensorExternalIdChangedEvent:
                        // The open device row is queried again here. The event is rejected if none
                        // exists.
                        var deviceEfEntityToChange = _contextProvider.CurrentContext.Device.FirstOrDefault(d=>d.DeviceId == sensorExternalIdChangedEvent.SensorId && d.EndDate == null);
                        if(deviceEfEntityToChange == null)
                        {
                            throw new EntityNotFoundException($"Could not service Sensor ExternalId Changed Event, as one of the Device could not be loaded\n{sensorExternalIdChangedEvent}");
                        }
                        deviceEfEntityToChange.EndDate = DateTimeOffset.UtcNow;
                        _contextProvider.CurrentContext.Entry(deviceEfEntityToChange).State = EntityState.Modified;
                        // The replacement row keeps the DeviceId, SerialNumber and DeviceType, and
                        // takes the new external id from NewEmbryxId.ToString().
                        var newDeviceEf = new DeviceEF()
                        {
                            DeviceId = deviceEfEntityToChange.DeviceId,
                            ExternalId = sensorExternalIdChangedEvent.NewEmbryxId.ToString(),
                            SerialNumber = deviceEfEntityToChange.SerialNumber,
                            DeviceType = deviceEfEntityToChange.DeviceType,
                            StartDate = DateTimeOffset.UtcNow,
                            EndDate = null
                        };
                        _contextProvider.CurrentContext.Device.Add(newDeviceEf);
                        break;
                }
            }

            // One save commits everything the events changed on this context.
            context.SaveChanges();
        }
    }
}
