/*
 * Maps limiter circuits between the domain model and Entity Framework rows for circuits, devices
 * and device settings. A circuit's hardware identity lives in device rows, and the row whose
 * EndDate is null is the active one, so every read and existence check joins on it. Insert writes
 * the circuit, its device row and its settings in one SaveChanges call. Update does not compare
 * whole objects: it replays the entity's pending domain events, each guarded by the value the
 * event expected to find. Reads share one filtered query, then build each domain circuit with its
 * settings, process tag and, when asked, its sensors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Devices;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    /// <summary>
    /// Entity Framework LimiterCircuit Repository class
    /// </summary>
    public class LimiterCircuitRepository : ILimiterCircuitRepository
    {
        /// <summary>
        /// The EF Context provider
        /// </summary>
        private readonly IEfContextProvider _contextProvider;

        /// <summary>
        /// The reading repository
        /// </summary>
        private readonly IReadingRepository _readingRepository;

        /// <summary>
        ///     The alarm repository
        /// </summary>
        private readonly IAlarmRepository _alarmRepository;
        
        /// <summary>
        ///     The sensor repository
        /// </summary>
        private readonly ISensorRepository _sensorRepository;

        /// <summary>
        ///     The Process Tag repository
        /// </summary>
        private readonly IProcessTagRepository _processTagRepository;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LimiterCircuitRepository" /> class.
        /// </summary>
        /// <param name="contextProvider">The context provider.</param>
        /// <param name="readingRepository">The reading repository.</param>
        /// <param name="alarmRepository">The alarm repository.</param>
        public LimiterCircuitRepository(IEfContextProvider contextProvider, IReadingRepository readingRepository, IAlarmRepository alarmRepository, ISensorRepository sensorRepository, IProcessTagRepository processTagRepository)
        {
            // All five collaborators are kept for the instance's lifetime; the process tag
            // repository resolves names to ids on write and ids to tags on read, and the reading
            // and alarm repositories clear live data on delete or power-off.
            _contextProvider = contextProvider;
            _readingRepository = readingRepository;
            _alarmRepository = alarmRepository;
            _sensorRepository = sensorRepository;
            _processTagRepository = processTagRepository;
        }

        /// <inheritdoc />
        public void Insert(CircuitBase newLimiterCircuit)
        {
            // Looked up by name, so a name that does not resolve leaves ProcessTagId null rather
            // than failing the insert.
            var processTag = _processTagRepository.GetByName(newLimiterCircuit.ProcessTagName);
            var context = _contextProvider.CurrentContext;

            var circuit = new CircuitEF
            {
                CircuitId = newLimiterCircuit.CircuitId,
                CircuitName = newLimiterCircuit.CircuitName,
                CircuitNumber = newLimiterCircuit.CircuitNumber,
                ProcessTagId = processTag?.ProcessTagId,
                ControllerId = newLimiterCircuit.ControllerId,
                LimiterDeviceId = null,
                RegistrationStatus = newLimiterCircuit.RegistrationStatus.ToString(),
                IsAvailable = newLimiterCircuit.IsAvailable
            };

            // The device row carries the external id; reads later join circuits to devices on
            // CircuitId, so a circuit inserted without this row would not be found by GetById,
            // Exists or GetAll.
            context.Device.Add(DeviceHelper.AddDevice(newLimiterCircuit.CircuitId, newLimiterCircuit.ExternalId, newLimiterCircuit.GetType().Name));

            // A name setting is written from CircuitName only when the caller supplied none, so an
            // explicit Name setting is not doubled.
            if (!newLimiterCircuit.Settings.ContainsKey(EmbryxCircuitSetting.Name))
            {
                DeviceHelper.CreateNameSetting(_contextProvider, newLimiterCircuit.CircuitId, EmbryxCircuitSetting.Name.ToString(), newLimiterCircuit.CircuitName, newLimiterCircuit.CircuitName);
            }
            context.Circuit.Add(circuit);

            // Settings are nested: each setting type maps to a collection of indexed values, and
            // each value becomes its own row.
            foreach (var (setting, values) in newLimiterCircuit.Settings)
            {
                foreach (var (index, settingValue) in values)
                {
                    // DeviceIndex comes from the value itself, not from the loop's index key, and
                    // StartDate is stamped at insert time.
                    var deviceSetting = new DeviceSettingEF
                    {
                        DeviceId = circuit.CircuitId,
                        SettingType = setting.ToString(),
                        StartDate = DateTimeOffset.UtcNow,
                        CurrentValue = settingValue.CurrentValue,
                        RequestedValue = settingValue.RequestedValue,
                        SettingUnit = settingValue.Unit,
                        DeviceIndex = settingValue.DeviceIndex
                    };

                    context.DeviceSetting.Add(deviceSetting);
                }
            }
            // Nothing before this call is committed, so a failure here drops the circuit, device
            // and setting rows together.
            context.SaveChanges();
        }

        /// <inheritdoc />
        public CircuitBase GetById(Guid limiterCircuitId, bool loadChildren)
        {
            // SingleOrDefault gives null when no active circuit has this id and throws if the join
            // yields more than one row, for example two device rows with a null EndDate.
            return GetLimiterCircuits(limiterCircuitId, loadChildren: loadChildren).SingleOrDefault();
        }

        /// <inheritdoc />
        public CircuitBase GetByName(string entityName)
        {
            // Name matching is done by the database query; with no match the result is null.
            return GetLimiterCircuits(name: entityName).SingleOrDefault();
        }

        public IEnumerable<CircuitBase> FindByLimiterId(Guid limiterId)
        {
            // The limiter id is applied as the controller filter in the shared query.
            return GetLimiterCircuits(controllerId: limiterId);
        }

        /// <inheritdoc />
        public void Update(CircuitBase limiterCircuit)
        {
            var context = _contextProvider.CurrentContext;
            if (limiterCircuit == null)
            {
                throw new ArgumentNullException("limiterCircuit");
            }

            // An entity with no changes returns before any database work, including the existence
            // check.
            if (limiterCircuit.HasChanges == false)
            {
                return;
            }

            // if limiter can't be found in the collection, throw an exception expecting the caller to handle it
            if (Exists(limiterCircuit.CircuitId) == false)
            {
                throw new EntityNotFoundException($"{limiterCircuit.GetType().Name} with ID {limiterCircuit.CircuitId} was not found");
            }

            // Circuit, active device and current settings are loaded once and shared by every
            // event handler below; the settings dictionary is keyed by (SettingType, DeviceIndex)
            // and ToDictionary throws if two rows share a key.
            var circuit = context.Circuit.Single(i => i.CircuitId.Equals(limiterCircuit.CircuitId));
            var dbDevice = context.Device.Single(o => o.DeviceId == limiterCircuit.CircuitId && o.EndDate == null);
            var currentSettings = DeviceHelper.GetDeviceSettings(_contextProvider, new List<Guid> { limiterCircuit.CircuitId }).ToDictionary(o => (o.SettingType, o.DeviceIndex));

            // ToList takes the pending events into a list before the loop; events are applied in
            // the order returned.
            var domainEvents = limiterCircuit.GetPendingEvents(false).ToList();

            foreach (var domainEvent in domainEvents)
            {
                switch (domainEvent)
                {
                    // The tag is moved only if the stored tag id still equals the old tag's id; an
                    // unresolved new name sets the id to null.
                    case CircuitProcessTagChangedEvent ipt:
                        {
                            var currentProcessTag = _processTagRepository.GetByName(ipt.OldValue);
                            var newProcessTag = _processTagRepository.GetByName(ipt.NewValue);
                            if (circuit.ProcessTagId.Equals(currentProcessTag?.ProcessTagId))
                            {
                                circuit.ProcessTagId = newProcessTag?.ProcessTagId;
                                context.Entry(circuit).State = EntityState.Modified;
                            }
                            break;
                        }
                    case CircuitRenamedEvent ir:
                        {
                            // Each guarded handler compares the stored value with the event's old
                            // value and skips the event on mismatch; continue here just moves to
                            // the next event.
                            if (circuit.CircuitName != ir.OldValue)
                            {
                                continue;
                            }
                            circuit.CircuitName = ir.NewValue;
                            context.Entry(circuit).State = EntityState.Modified;
                            break;
                        }
                    case CircuitSerialNumberChangedEvent isn:
                        {
                            // The old id is compared through ToString while the new id is taken
                            // from its ExternalId property.
                            if (dbDevice.ExternalId != isn.OldEmbryxId.ToString())
                            {
                                continue;
                            }

                            // A serial change does not overwrite the device row: the active row is
                            // closed with an end date and a new active row is added, keeping the
                            // old id as history.
                            string embryxId = isn.NewEmbryxId.ExternalId;
                            // mark device as expired
                            dbDevice.EndDate = DateTimeOffset.UtcNow;
                            context.Entry(dbDevice).State = EntityState.Modified;

                            // Add device
                            context.Device.Add(DeviceHelper.AddDevice(limiterCircuit.CircuitId, embryxId, limiterCircuit.GetType().Name));
                            break;
                        }
                    case CircuitCircuitNumberChangedEvent icn:
                        {
                            if (circuit.CircuitNumber != icn.OldCircuitNumber)
                            {
                                continue;
                            }
                            circuit.CircuitNumber = icn.NewCircuitNumber;
                            context.Entry(circuit).State = EntityState.Modified;
                            break;
                        }
                    case CircuitAddressChangedEvent ica:
                        {
                            // Same close-and-add pattern as the serial change, but both ids are
                            // plain strings compared directly.
                            if (dbDevice.ExternalId != ica.OldExternalId)
                            {
                                continue;
                            }
                            var newExternalId = ica.NewExternalId;
                            // mark device as expired
                            dbDevice.EndDate = DateTimeOffset.UtcNow;
                            context.Entry(dbDevice).State = EntityState.Modified;

                            // Add device
                            context.Device.Add(DeviceHelper.AddDevice(limiterCircuit.CircuitId, newExternalId, limiterCircuit.GetType().Name));
                            break;
                        }
                    case CircuitSettingChangeRequestedEvent isr:
                        {
                            //Check to see if setting has been updated before Save Changes
                            var currentSetting = isr.SettingType.ToString();
                            // A check against a stale value: the stored current value must equal
                            // the value the requester saw, ignoring case, with null treated as
                            // empty. Stored "On" against seen "on" passes; stored "Off" against
                            // seen "On" throws and the whole update is abandoned before
                            // SaveChanges.
                            if (currentSettings.TryGetValue((currentSetting, isr.DeviceIndex), out var originalSetting))
                            {
                                var storedValue = originalSetting.CurrentValue ?? string.Empty;
                                var expectedValue = isr.CurrentServerUnitValue?.Value ?? string.Empty;
                                if (!storedValue.Equals(expectedValue, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    throw new Exception("This Setting was updated by the Controller or by another Genesis Server session. Please reload and try again.");
                                }
                            }

                            // Requesting PowerState Disabled clears the circuit's live reading and
                            // alarm before the setting itself is written.
                            if (isr.SettingType.Equals(EmbryxCircuitSetting.PowerState) && isr.RequestedServerUnitValue.Value.Equals(CircuitPowerStateSetting.Disabled.ToString()))
                            {
                                RemoveDeactivatedLiveReadingAndAlarm(circuit.CircuitId);
                            }

                            // When no stored row matched, originalSetting keeps its default value;
                            // the unit falls back to the requested value's unit if there is no
                            // current value.
                            DeviceHelper.UpdateDeviceSetting(_contextProvider, limiterCircuit.CircuitId, originalSetting, currentSetting, isr.CurrentServerUnitValue?.Value, isr.RequestedServerUnitValue.Value, isr.CurrentServerUnitValue?.Unit ?? isr.RequestedServerUnitValue.Unit, isr.DeviceIndex);
                            break;
                        }
                    case CircuitSettingChangedEvent icd:
                        {
                            // A reported change writes the same value as both current and
                            // requested, so the setting no longer shows an outstanding request.
                            currentSettings.TryGetValue((icd.SettingType.ToString(), icd.DeviceIndex), out var originalSetting);
                            var settingType = icd.SettingType.ToString();
                            DeviceHelper.UpdateDeviceSetting(_contextProvider, limiterCircuit.CircuitId, originalSetting, settingType, icd.NewValue, icd.NewValue, icd.ServerUnit.ServerString(), icd.DeviceIndex);
                            break;
                        }
                    case DeviceAvailabilityChangedEvent ida:
                        {
                            // Applies only when the event's device id is this circuit's id; unlike
                            // the other handlers, the entry state is not set explicitly here.
                            if (circuit.CircuitId != ida.DeviceId)
                            {
                                continue;
                            }
                            circuit.IsAvailable = ida.NewStatus;
                            break;
                        }
                    case CircuitRegistrationStatusChangedEvent irs:
                        {
                            if (circuit.RegistrationStatus != irs.OldValue.ToString())
                            {
                                continue;
                            }
                            circuit.RegistrationStatus = irs.NewValue.ToString();
                            context.Entry(circuit).State = EntityState.Modified;
                            break;
                        }
                    case CircuitLimiterChangedEvent icl:
                        {
                            // Equals on the nullable id treats two nulls as equal, so a circuit
                            // with no limiter accepts an event whose old limiter id is null.
                            if (!circuit.LimiterDeviceId.Equals(icl.OldLimiterId))
                            {
                                continue;
                            }
                            circuit.LimiterDeviceId = icl.NewLimiterId;
                            context.Entry(circuit).State = EntityState.Modified;
                            break;
                        }
                }
            }
            // All event changes, including device rows added by the helpers, are committed in this
            // single call; an exception in any handler leaves none of them saved.
            context.SaveChanges();
            return;
        }

        /// <inheritdoc />
        public bool Delete(Guid circuitId)
        {
            // Live reading and alarm are cleared before the device is terminated, and the result
            // reports what TerminateDevice returns.
            _readingRepository.RemoveDeactivatedLiveReading(circuitId);
            _alarmRepository.RemoveDeactivatedLiveAlarm(circuitId);

            return DeviceHelper.TerminateDevice(_contextProvider, circuitId);
        }

        /// <inheritdoc />
        public IEnumerable<CircuitBase> GetAll()
        {
            // No filters are passed, so this returns every circuit with an active device row, each
            // with its sensors loaded.
            return GetLimiterCircuits();
        }

        /// <summary>
        /// Loose events are not taken here; Update stores the changes from the entity's pending events.
        /// </summary>
        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public string GetExternalId(Guid circuitId)
        {
            // Only the active device row counts, so an id whose device rows are all closed yields
            // an empty string.
            var context = _contextProvider.CurrentContext;
            var query =
                from c in context.Circuit
                join d in context.Device on c.CircuitId equals d.DeviceId
                where c.CircuitId == circuitId && d.EndDate == null
                select new { d.ExternalId };


            // Any and Single each run the query; Single throws if more than one active device row
            // matches.
            return !query.Any() ? string.Empty : query.Single().ExternalId;
        }

        /// <inheritdoc />
        public bool Exists(string externalId)
        {
            // The input is lowercased before comparing, so it matches only stored ids that equal
            // its lowercase form; null stays null.
            externalId = externalId?.ToLower();
            var context = _contextProvider.CurrentContext;
            var query =
                from c in context.Circuit
                join d in context.Device on c.CircuitId equals d.DeviceId
                where d.ExternalId == externalId && d.EndDate == null
                select new { d.ExternalId };

            // True only when the matching device row is still active and belongs to a circuit.
            return query.Any();
        }

        /// <inheritdoc />
        public bool Exists(Guid circuitId)
        {
            var context = _contextProvider.CurrentContext;
            var query =
                from c in context.Circuit
                join d in context.Device on c.CircuitId equals d.DeviceId
                where c.CircuitId == circuitId && d.EndDate == null
                select new { d.ExternalId };

            // This overload is the guard that Update uses before loading the circuit with Single.
            return query.Any();
        }

        /// <summary>
        /// Gets the Limiter Circuits full
        /// </summary>
        /// <param name="limiterCircuitId">The limiterCircuit identifier.</param>
        /// <param name="controllerId">The mid/point identifier</param>
        /// <param name="name">The Limiter Circuit Name</param>
        /// <param name="loadChildren">The load children flag</param>
        /// <returns>IEnumerable&lt;CircuitBase&gt;.</returns>
        private IEnumerable<CircuitBase> GetLimiterCircuits(Guid? limiterCircuitId = null, Guid? controllerId = null, string name = null, bool loadChildren = true)
        {
            // Both Exists overloads, GetExternalId and this query use the same inner join, so
            // circuits without an active device row are invisible to every read.
            var context = _contextProvider.CurrentContext;
            var query =
                from c in context.Circuit
                join d in context.Device on c.CircuitId equals d.DeviceId
                where d.EndDate == null
                select new
                {
                    // ControllerId is reached through the Controller navigation, which the filter
                    // below uses for FindByLimiterId.
                    c.CircuitId,
                    c.CircuitNumber,
                    c.LimiterDeviceId,
                    d.ExternalId,
                    c.Controller.ControllerId,
                    c.CircuitName,
                    c.ProcessTagId,
                    c.RegistrationStatus,
                    c.IsAvailable,
                    CircuitType = c.GetType()
                };

            // based on filter(s) given
            var filter = (
                from c in query
                where (!limiterCircuitId.HasValue || c.CircuitId.Equals(limiterCircuitId))
                    && (!controllerId.HasValue || c.ControllerId.Equals(controllerId))
                    && (null == name || c.CircuitName.Equals(name))
                select c);

            // Each null parameter disables its condition; GetByName("X") leaves only the name test
            // active. The filter composes onto the query, so iterating it runs one database query.
            var values = new List<CircuitBase>();
            foreach (var circuit in filter)
            {
                ProcessTag processTag = null;
                // ProcessTagId is nullable, and a null Guid? turns into an empty string, which
                // TryParse rejects, leaving processTag null without a lookup.
                if (Guid.TryParse(circuit.ProcessTagId.ToString(), out var processTagId))
                {
                    processTag = _processTagRepository.GetById(processTagId, false);
                }
                
                // Each result makes further queries for settings, the process tag and possibly
                // sensors, so a large GetAll costs several round trips per circuit.
                var c = GetLimiterCircuit(circuit.CircuitId, circuit.ExternalId, circuit.ControllerId, circuit.CircuitName, circuit.CircuitNumber, processTag, circuit.RegistrationStatus, circuit.IsAvailable, loadChildren);
                values.Add(c);
            }

            return values;
        }

        /// <summary>
        /// Gets the limiter circuit.
        /// </summary>
        /// <param name="limiterCircuitId">The limiterCircuit identifier.</param>
        /// <param name="externalId">The logical hardware device identifier.</param>
        /// <param name="limiterId"> The controller identifier.</param>
        /// <param name="limiterCircuitName">The name.</param>
        /// <param name="processTag"></param>
        /// <param name="registrationStatus">DeviceRegistrationStatus Enum</param>
        /// <param name="loadChildren">flag to determine if children should be loaded or not</param>
        /// <returns>CircuitBase.</returns>
        private CircuitBase GetLimiterCircuit(Guid limiterCircuitId, string externalId, Guid limiterId, string limiterCircuitName, int limiterCircuitNumber, ProcessTag processTag, string registrationStatus, bool isAvailable, bool loadChildren)
        {
            // The helper is given a single id, and the DeviceId test below still narrows the
            // result to this circuit.
            var unconvertedSettings = DeviceHelper.GetDeviceSettings(_contextProvider, new List<Guid> { limiterCircuitId });

            // Rows whose SettingType string is not the name of an EmbryxCircuitSetting member are
            // dropped rather than failing the parse below.
            var settings = unconvertedSettings
                .Where(o => o.DeviceId == limiterCircuitId &&
                            Enum.IsDefined(typeof(EmbryxCircuitSetting), o.SettingType))
                .Select(j => new CircuitSetting(Enum.Parse<EmbryxCircuitSetting>(j.SettingType), j.SettingUnit, j.CurrentValue, j.RequestedValue, j.DeviceIndex)).ToList();


            // With loadChildren false the sensor list is empty, so the circuit is built with no
            // current, ground current or RTD sensors.
            var sensors = loadChildren ? _sensorRepository.FindByCircuitId(limiterCircuitId).ToList() : new List<SensorBase>();

            // Groups setting rows by type into their device indexes: two rows of one setting with
            // indexes 0 and 1 give that setting the array [0, 1].
            var deviceSettings = settings.ToLookup(o => o.Setting).ToDictionary(g => g.Key, g => g.Select(j => j.DeviceIndex).ToArray());
            

            // SingleOrDefault on the sensor types throws if the circuit has two sensors of the
            // same single type.
            var circuit = new Circuit(
                limiterCircuitId,
                limiterId,
                limiterCircuitName,
                limiterCircuitNumber,
                externalId,
                settings,
                sensors.OfType<CurrentSensor>().SingleOrDefault(),
                sensors.OfType<GroundCurrentSensor>().SingleOrDefault(),
                sensors.OfType<RTD>(),
                null,
                processTag?.Name,
                Enum.Parse<DeviceRegistrationStatus>(registrationStatus ?? "Configured"),
                isAvailable);

            // Index arrays are applied after construction, from the same settings list passed to
            // the constructor.
            circuit.SetDeviceIndexes(deviceSettings);

            return circuit;
        }

        /// <summary>
        /// Shared by Update's power-off path and mirrors the first two steps of Delete.
        /// </summary>
        private void RemoveDeactivatedLiveReadingAndAlarm(Guid circuitId)
        {
            _readingRepository.RemoveDeactivatedLiveReading(circuitId);
            _alarmRepository.RemoveDeactivatedLiveAlarm(circuitId);
        }
    }
}
