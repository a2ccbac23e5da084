/*
 * Stores and rebuilds circuits through an Entity Framework context. Each circuit has a circuit
 * row, device rows bounded by StartDate and EndDate (the open one has a null EndDate), and setting
 * rows keyed by setting type and device index. Reads join circuits to their open device row and
 * build a Circuit from it, loading settings each time and loading sensors and limiter only when
 * asked. Update replays the circuit's pending events against the loaded rows. It checks old values
 * before writing, closes and reopens device rows when identifiers change, and saves once at the
 * end. All work, including DeviceHelper calls, goes through the provider's CurrentContext, so its
 * tracked changes are shared within a call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;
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
    /// <inheritdoc />
    public class CircuitRepository : ICircuitRepository
    {
        /// <summary>
        /// Handed to DeviceHelper as well as used directly, so helper writes land in the same
        /// context that Insert and Update save.
        /// </summary>
        private readonly IEfContextProvider _contextProvider;
        private readonly IReadingRepository _readingRepository;
        private readonly IAlarmRepository _alarmRepository;
        private readonly ISensorRepository _sensorRepository;
        private readonly IProcessTagRepository _processTagRepository;
        private readonly ILimiterRepository _limiterRepository;
        private readonly IIdentityGenerationService _identityGenerationService;

        /// <inheritdoc />
        public CircuitRepository(
            IEfContextProvider contextProvider,
            IReadingRepository readingRepository,
            IAlarmRepository alarmRepository,
            ISensorRepository sensorRepository,
            IProcessTagRepository processTagRepository,
            ILimiterRepository limiterRepository,
            IIdentityGenerationService identityGenerationService)
        {
            _contextProvider = contextProvider;
            _readingRepository = readingRepository;
            _alarmRepository = alarmRepository;
            _sensorRepository = sensorRepository;
            _processTagRepository = processTagRepository;
            _limiterRepository = limiterRepository;
            _identityGenerationService = identityGenerationService;
        }

        /// <inheritdoc />
        public void Insert(CircuitBase circuit)
        {
            // If no process tag matches the name, the null-conditional below leaves ProcessTagId
            // null.
            var processTag = _processTagRepository.GetByName(circuit.ProcessTagName);
            var context = _contextProvider.CurrentContext;
            // The limiter is stored by its ControllerId. RegistrationStatus is stored as the enum
            // name, which GetCircuit later turns back with Enum.Parse.
            var entity = new CircuitEF
            {
                CircuitId = circuit.CircuitId,
                CircuitName = circuit.CircuitName,
                CircuitNumber = circuit.CircuitNumber,
                ProcessTagId = processTag?.ProcessTagId,
                ControllerId = circuit.ControllerId,
                LimiterDeviceId = circuit.LimiterDevice?.ControllerId,
                RegistrationStatus = circuit.RegistrationStatus.ToString(),
                IsAvailable = circuit.IsAvailable
            };

            // The device row shares the circuit's id and holds the external id. Every read and
            // Exists joins on it and needs its EndDate to be null, so a circuit without it can't
            // be found.
            context.Device.Add(DeviceHelper.AddDevice(circuit.CircuitId, circuit.ExternalId, circuit.GetType().Name));

            // A name setting is created only when Settings has none, so the circuit never ends up
            // with two name rows.
            if (!circuit.Settings.ContainsKey(EmbryxCircuitSetting.Name))
                DeviceHelper.CreateNameSetting(_contextProvider, circuit.CircuitId,
                    EmbryxCircuitSetting.Name.ToString(), circuit.CircuitName, circuit.CircuitName);

            context.Circuit.Add(entity);

            // Settings is nested by setting type, then by device index. Each inner setting becomes
            // one row, with DeviceIndex taken from the setting object.
            foreach (var (settingType, deviceIndexedSettingType) in circuit.Settings)
                foreach (var (deviceIndex, setting) in deviceIndexedSettingType)
                {
                    var settingEntity = new DeviceSettingEF
                    {
                        DeviceId = entity.CircuitId,
                        SettingType = settingType.ToString(),
                        StartDate = DateTimeOffset.UtcNow,
                        CurrentValue = setting.CurrentValue,
                        RequestedValue = setting.RequestedValue,
                        SettingUnit = setting.Unit,
                        DeviceIndex = setting.DeviceIndex
                    };

                    context.DeviceSetting.Add(settingEntity);
                }

            // One SaveChanges commits the circuit, device and setting rows added to the context
            // above.
            context.SaveChanges();
        }

        /// <inheritdoc />
        public CircuitBase GetByExternalId(string externalId, bool loadChildren = true)
        {
            // SingleOrDefault gives null when nothing matches and throws if more than one open
            // device row matches the external id.
            return GetCircuits(externalId, loadChildren: loadChildren).SingleOrDefault();
        }

        /// <inheritdoc />
        public CircuitBase GetById(Guid circuitId, bool loadChildren)
        {
            return GetCircuits(circuitId: circuitId, loadChildren: loadChildren).SingleOrDefault();
        }

        /// <inheritdoc />
        public CircuitBase GetByName(string entityName)
        {
            // loadChildren takes its default of true here, so sensors and limiter are loaded.
            return GetCircuits(name: entityName).SingleOrDefault();
        }

        /// <inheritdoc />
        public IEnumerable<CircuitBase> FindByControllerId(Guid controllerId)
        {
            return GetCircuits(controllerId: controllerId);
        }

        /// <inheritdoc />
        public void Update(CircuitBase circuit)
        {
            var context = _contextProvider.CurrentContext;

            // Checked before any lookup, so a null circuit fails with ArgumentNullException and
            // not a NullReferenceException.
            if (circuit == null) throw new ArgumentNullException(nameof(circuit));

            // A circuit with no changes returns without reading or saving anything.
            if (!circuit.HasChanges) return;

            // Exists needs an open device row, so a deleted (terminated) circuit is reported as
            // not found here rather than failing in Single below.
            if (!Exists(circuit.CircuitId))
                throw new EntityNotFoundException($"{circuit.GetType().Name} with ID {circuit.CircuitId} was not found");

            var entity = context.Circuit.Single(i => i.CircuitId.Equals(circuit.CircuitId));
            // deviceEF always points at the current open device row. Events that change
            // identifiers reassign it, so later events in the same batch compare against the new
            // row.
            var deviceEF = context.Device.Single(o =>
                o.DeviceId == circuit.CircuitId && o.EndDate == null);
            // Keyed by setting type name and device index. ToDictionary throws if two loaded rows
            // share the same pair.
            var deviceSettings = DeviceHelper.GetDeviceSettings(_contextProvider, new List<Guid> {circuit.CircuitId})
                .ToDictionary(o => (o.SettingType, o.DeviceIndex));

            // ToList takes a snapshot of the pending events, and they are applied in order. Most
            // cases write only when the stored value still equals the event's old value, so an
            // event that no longer matches is skipped without error.
            foreach (var domainEvent in circuit.GetPendingEvents().ToList())
                switch (domainEvent)
                {
                    case CircuitProcessTagChangedEvent circuitProcessTagChangedEvent:
                        var oldProcessTag = _processTagRepository.GetByName(circuitProcessTagChangedEvent.OldValue);
                        var newProcessTag = _processTagRepository.GetByName(circuitProcessTagChangedEvent.NewValue);

                        // When both names are unknown the two ids are null, they compare equal,
                        // and the new tag id is written.
                        if (entity.ProcessTagId == oldProcessTag?.ProcessTagId)
                        {
                            entity.ProcessTagId = newProcessTag?.ProcessTagId;
                            context.Entry(entity).State = EntityState.Modified;
                        }

                        break;

                    case CircuitRenamedEvent circuitRenamedEvent:
                        if (entity.CircuitName == circuitRenamedEvent.OldValue)
                        {
                            entity.CircuitName = circuitRenamedEvent.NewValue;
                            context.Entry(entity).State = EntityState.Modified;
                        }

                        break;

                    case CircuitSerialNumberChangedEvent circuitSerialNumberChangedEvent:
                        // The stored external id is compared with the old id's ToString, while the
                        // new row gets the new id's ExternalId property.
                        if (deviceEF.ExternalId == circuitSerialNumberChangedEvent.OldEmbryxId.ToString()
                        )
                        {
                            var externalId = circuitSerialNumberChangedEvent.NewEmbryxId.ExternalId;

                            // The old row is closed rather than deleted. A row still in the Added
                            // state stays Added, so it is inserted with its end date and not sent
                            // as an update to a row that isn't in the database.
                            deviceEF.EndDate = DateTimeOffset.UtcNow;
                            if (context.Entry(deviceEF).State != EntityState.Added)
                                context.Entry(deviceEF).State = EntityState.Modified;

                            var newDevice =
                                DeviceHelper.AddDevice(circuit.CircuitId, externalId, circuit.GetType().Name);
                            context.Device.Add(newDevice);
                            // Example: a serial change from A to B followed by an address change
                            // from B to C. The second event finds B on this new row and closes it
                            // in turn.
                            deviceEF = newDevice;
                        }

                        break;

                    case CircuitCircuitNumberChangedEvent circuitCircuitNumberChangedEvent:
                        if (entity.CircuitNumber == circuitCircuitNumberChangedEvent.OldCircuitNumber)
                        {
                            entity.CircuitNumber = circuitCircuitNumberChangedEvent.NewCircuitNumber;
                            context.Entry(entity).State = EntityState.Modified;
                        }

                        break;

                    case CircuitAddressChangedEvent circuitAddressChangedEvent:
                        if (deviceEF.ExternalId == circuitAddressChangedEvent.OldExternalId
                        )
                        {
                            // Same close-and-reopen as the serial case, but matched on the plain
                            // external id string.
                            var newExternalId = circuitAddressChangedEvent.NewExternalId;

                            deviceEF.EndDate = DateTimeOffset.UtcNow;
                            if (context.Entry(deviceEF).State != EntityState.Added)
                                context.Entry(deviceEF).State = EntityState.Modified;

                            var newAddressDevice =
                                DeviceHelper.AddDevice(circuit.CircuitId, newExternalId, circuit.GetType().Name);
                            context.Device.Add(newAddressDevice);
                            deviceEF = newAddressDevice;
                        }

                        break;

                    case CircuitSettingChangeRequestedEvent circuitSettingChangeRequestedEvent:
                        var type = circuitSettingChangeRequestedEvent.SettingType.ToString();

                        // Optimistic check: the stored current value must equal the current value
                        // the request was based on. Nulls count as empty and case is ignored. A
                        // mismatch throws before SaveChanges, so nothing from this Update is
                        // saved.
                        if (deviceSettings.TryGetValue((type, circuitSettingChangeRequestedEvent.DeviceIndex),
                                out var deviceSetting))
                        {
                            var requestedSetting = deviceSetting.CurrentValue ?? string.Empty;
                            var reportedSetting = circuitSettingChangeRequestedEvent.CurrentServerUnitValue?.Value ?? string.Empty;

                            if (!requestedSetting.Equals(reportedSetting, StringComparison.InvariantCultureIgnoreCase))
                                throw new Exception(
                                    "This Setting was updated by the Controller or by another Genesis Server session. Please reload and try again.");
                        }

                        // Turning a circuit's power off clears its live reading and alarm. The
                        // requested value must equal the enum name exactly.
                        if (circuitSettingChangeRequestedEvent.SettingType.Equals(EmbryxCircuitSetting.PowerState)
                        )
                        {
                            // RequestedServerUnitValue is dereferenced without a null check, both
                            // here and in the UpdateDeviceSetting call below.
                            var newValue = circuitSettingChangeRequestedEvent.RequestedServerUnitValue.Value;

                            if (newValue.Equals(CircuitPowerStateSetting.Disabled.ToString()))
                                RemoveDeactivatedLiveReadingAndAlarm(entity.CircuitId);
                        }

                        // deviceSetting is null when no stored row matched. The unit comes from
                        // the current value when present, otherwise from the requested one.
                        DeviceHelper.UpdateDeviceSetting(_contextProvider, circuit.CircuitId, deviceSetting, type,
                            circuitSettingChangeRequestedEvent.CurrentServerUnitValue?.Value,
                            circuitSettingChangeRequestedEvent.RequestedServerUnitValue.Value,
                            circuitSettingChangeRequestedEvent.CurrentServerUnitValue?.Unit ??
                            circuitSettingChangeRequestedEvent.RequestedServerUnitValue.Unit,
                            circuitSettingChangeRequestedEvent.DeviceIndex);

                        break;

                    case CircuitSettingChangedEvent circuitSettingChangedEvent:
                        var settingType = circuitSettingChangedEvent.SettingType.ToString();
                        // The lookup result is ignored. s is null when no row exists, and the
                        // reported value is passed as both current and requested value.
                        deviceSettings.TryGetValue((settingType, circuitSettingChangedEvent.DeviceIndex),
                            out var s);
                        DeviceHelper.UpdateDeviceSetting(_contextProvider, circuit.CircuitId, s, settingType,
                            circuitSettingChangedEvent.NewValue,
                            circuitSettingChangedEvent.NewValue,
                            circuitSettingChangedEvent.ServerUnit.ServerString(),
                            circuitSettingChangedEvent.DeviceIndex);

                        break;

                    // IsAvailable changes only when the event is about this circuit. A
                    // DeviceAvailability status record is added for whatever device the event
                    // names.
                    case DeviceAvailabilityChangedEvent deviceAvailabilityChangedEvent:
                        if (entity.CircuitId == deviceAvailabilityChangedEvent.DeviceId)
                            entity.IsAvailable = deviceAvailabilityChangedEvent.NewStatus;

                        DeviceHelper.AddDeviceStatus(_contextProvider, deviceAvailabilityChangedEvent.DeviceId,
                            deviceAvailabilityChangedEvent.ExternalId, "DeviceAvailability",
                            deviceAvailabilityChangedEvent.NewStatus.ToString(),
                            deviceAvailabilityChangedEvent.TransactionDate);

                        break;

                    case CircuitRegistrationStatusChangedEvent circuitRegistrationStatusChangedEvent:
                        // Compared as enum name strings, matching how Insert stores the status. A
                        // status history record is added only when the change is applied.
                        if (entity.RegistrationStatus == circuitRegistrationStatusChangedEvent.OldValue.ToString())
                        {
                            entity.RegistrationStatus = circuitRegistrationStatusChangedEvent.NewValue.ToString();
                            context.Entry(entity).State = EntityState.Modified;

                            DeviceHelper.AddDeviceStatus(_contextProvider, circuitRegistrationStatusChangedEvent.CircuitId,
                                circuitRegistrationStatusChangedEvent.ExternalId, "RegistrationStatus",
                                circuitRegistrationStatusChangedEvent.NewValue.ToString(),
                                circuitRegistrationStatusChangedEvent.TransactionDate);
                        }

                        break;

                    case CircuitLimiterChangedEvent circuitLimiterChangedEvent:
                        if (entity.LimiterDeviceId == circuitLimiterChangedEvent.OldLimiterId)
                        {
                            entity.LimiterDeviceId = circuitLimiterChangedEvent.NewLimiterId;
                            context.Entry(entity).State = EntityState.Modified;
                        }

                        break;

                    case CircuitExternalIdChangedEvent circuitExternalIdChangedEvent:
                        // Local is searched first so that an open device row added earlier in this
                        // same Update, and not yet saved, is found before the database is queried.
                        // For a nullable DateTimeOffset, default means null.
                        var deviceEfToUpdate = _contextProvider.CurrentContext.Device.Local.FirstOrDefault(d =>
                            d.DeviceId == circuitExternalIdChangedEvent.CircuitId && d.EndDate == default) ??
                            _contextProvider.CurrentContext.Device.FirstOrDefault(d =>
                            d.DeviceId == circuitExternalIdChangedEvent.CircuitId && d.EndDate == default);

                        if (deviceEfToUpdate == null)
                            throw new EntityNotFoundException(
                                $"Could not service Circuit ExternalId Changed Event, as one of the Device could not be loaded\n{circuitExternalIdChangedEvent}");

                        deviceEfToUpdate.EndDate = DateTimeOffset.UtcNow;
                        if (_contextProvider.CurrentContext.Entry(deviceEfToUpdate).State != EntityState.Added)
                            _contextProvider.CurrentContext.Entry(deviceEfToUpdate).State = EntityState.Modified;

                        // The new open row keeps the old row's serial number and device type and
                        // takes the new id's string form as its external id.
                        var newDeviceEF = new DeviceEF
                        {
                            DeviceId = deviceEfToUpdate.DeviceId,
                            ExternalId = circuitExternalIdChangedEvent.NewEmbryxId.ToString(),
                            SerialNumber = deviceEfToUpdate.SerialNumber,
                            DeviceType = deviceEfToUpdate.DeviceType,
                            StartDate = DateTimeOffset.UtcNow,
                            EndDate = null
                        };

                        _contextProvider.CurrentContext.Device.Add(newDeviceEF);
                        // deviceEF is moved only when the closed row was the one being tracked, so
                        // later events see the new open row.
                        if (deviceEfToUpdate == deviceEF) deviceEF = newDeviceEF;
                        break;

                    case CircuitDeviceAddressChangedEvent circuitDeviceAddressChangedEvent:

                        // All current device rows are closed through DeviceHelper before the new
                        // address row is added. The circuit's sensors are then updated through
                        // their own repository.
                        DeviceHelper.TerminateDevice(_contextProvider, circuitDeviceAddressChangedEvent.CircuitId);

                        var newDevice1 = DeviceHelper.AddDevice(circuitDeviceAddressChangedEvent.CircuitId,
                            circuitDeviceAddressChangedEvent.NewExternalId, circuit.GetType().Name);
                        context.Device.Add(newDevice1);

                        _sensorRepository.Update(circuit.CurrentSensor);
                        _sensorRepository.Update(circuit.GroundCurrentSensor);
                        // Every temperature sensor is updated one by one. ToList is needed only to
                        // reach List.ForEach.
                        circuit.TemperatureSensors.ToList().ForEach(_sensorRepository.Update);

                        break;

                    case T2000CircuitMapChangedEvent t2000CircuitMapChangedEvent:
                        // continue moves on to the next event, which has the same effect here as
                        // break. Live data is cleared only when the newly mapped serial number is
                        // the string "0".
                        if (t2000CircuitMapChangedEvent.NewlyMappedSerialNumber != "0") continue;

                        RemoveDeactivatedLiveReadingAndAlarm(t2000CircuitMapChangedEvent.CircuitId);

                        break;
                }

            // One save for every change collected from all events. If any event threw above,
            // nothing is saved.
            context.SaveChanges();
        }

        /// <inheritdoc />
        public bool Delete(Guid circuitId)
        {
            // Live reading and alarm are cleared first. The result is whatever TerminateDevice
            // reports for closing the circuit's device rows.
            RemoveDeactivatedLiveReadingAndAlarm(circuitId);

            return DeviceHelper.TerminateDevice(_contextProvider, circuitId);
        }

        /// <inheritdoc />
        public IEnumerable<CircuitBase> GetAll()
        {
            return GetCircuits();
        }

        /// <summary>
        /// Loose events are not taken here; Update stores the changes from the entity's pending events.
        /// </summary>
        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            // Always throws, whatever events are passed.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public string GetExternalId(Guid circuitId)
        {
            var context = _contextProvider.CurrentContext;
            var circuits = context.Circuit;
            var devices = context.Device;

            // Circuits are joined to their device rows by id, and only the open row is kept.
            var circuitAndDevices = circuits
                .Join(devices, c => c.CircuitId, d => d.DeviceId, (c, d) => new { c, d })
                .Where(h => h.c.CircuitId == circuitId && h.d.EndDate == null);

            var query = circuitAndDevices.Select(h => new {h.d.ExternalId});

            // Gives an empty string when the circuit has no open device row. Single throws if more
            // than one row is open.
            if (!query.Any()) return String.Empty;

            return query.Single().ExternalId;
        }

        /// <inheritdoc />
        public bool Exists(string externalId)
        {
            // Only the argument is lowercased. The stored column is compared as it is in the
            // database.
            externalId = externalId?.ToLower();
            var context = _contextProvider.CurrentContext;
            var circuits = context.Circuit;
            var devices = context.Device;

            // True only when some circuit's open device row holds this external id. Closed rows
            // from earlier ids don't count.
            var circuitAndDevices = circuits
                .Join(devices, c => c.CircuitId, d => d.DeviceId, (c, d) => new { c, d })
                .Where(h => h.d.ExternalId == externalId && h.d.EndDate == null);

            var query = circuitAndDevices.Select(h => new {h.d.ExternalId});

            return query.Any();
        }

        /// <inheritdoc />
        public bool Exists(Guid circuitId)
        {
            var context = _contextProvider.CurrentContext;
            var circuits = context.Circuit;
            var devices = context.Device;

            // True only when the circuit has an open device row, so a circuit whose rows were
            // closed by Delete counts as absent.
            var circuitAndDevices = circuits
                .Join(devices, c => c.CircuitId, d => d.DeviceId, (c, d) => new { c, d })
                .Where(h => h.c.CircuitId == circuitId && h.d.EndDate == null);

            var query = circuitAndDevices.Select(h => new {h.d.ExternalId});

            return query.Any();
        }

        /// <summary>
        ///     Searches for Circuits based on a set of parameters, all nullable.
        ///     This will return both controlling and non controlling circuits
        /// </summary>
        /// <param name="externalId">
        ///     <see cref="CircuitBase.ExternalId" />
        /// </param>
        /// <param name="circuitId">
        ///     <see cref="CircuitBase.CircuitId" />
        /// </param>
        /// <param name="controllerId">
        ///     <see cref="CircuitBase.ControllerId" />
        /// </param>
        /// <param name="name">
        ///     <see cref="CircuitBase.CircuitName" />
        /// </param>
        /// <param name="loadChildren">
        ///     Determines whether to load sensors, settings, process tags, limiters, or any other child items
        ///     requiring additional loading from the database. Default value is true.
        /// </param>
        private IEnumerable<CircuitBase> GetCircuits(string externalId = null, Guid? circuitId = null,
            Guid? controllerId = null, string name = null, bool loadChildren = true)
        {
            // Lowercased as in Exists(string), so lookups by external id behave the same in both.
            externalId = externalId?.ToLower();
            var context = _contextProvider.CurrentContext;
            var circuits = context.Circuit;
            var devices = context.Device;

            // Only open device rows are joined, so each circuit appears once per open row, and
            // circuits with only closed rows are left out.
            var circuitDevices = circuits
                .Join(devices, c => c.CircuitId, d => d.DeviceId, (c, d) => new { c, d })
                .Where(h => h.d.EndDate == null);

            // Each filter is skipped when its argument is null. With no arguments, every circuit
            // with an open device row is returned, as GetAll does.
            var query = circuitDevices
                .Select(h => new
                {
                    h.c.CircuitId,
                    h.c.CircuitNumber,
                    h.c.LimiterDeviceId,
                    h.d.ExternalId,
                    ControllerId = h.c.Controller.ControllerId,
                    h.c.CircuitName,
                    h.c.ProcessTagId,
                    h.c.RegistrationStatus,
                    h.c.IsAvailable,
                    CircuitType = h.c.GetType()
                })
                .Where(c => (null == externalId || c.ExternalId.Equals(externalId))
                            && (!circuitId.HasValue || c.CircuitId.Equals(circuitId))
                            && (!controllerId.HasValue || c.ControllerId.Equals(controllerId))
                            && (null == name || c.CircuitName.Equals(name)));

            var circuitsResult = new List<CircuitBase>();

            // Enumerating runs the query. Each row then makes further repository calls for its
            // process tag, settings and, when asked, sensors and limiter.
            foreach (var i in query)
            {
                ProcessTag processTag = null;

                // A null ProcessTagId turns into an empty string, which fails to parse, so the
                // circuit gets no process tag.
                if (Guid.TryParse(i.ProcessTagId.ToString(), out var processTagId))
                    processTag = _processTagRepository.GetById(processTagId, false);


                var circuit = GetCircuit(i.CircuitId, i.ExternalId, i.ControllerId, i.CircuitName, i.CircuitNumber,
                    i.LimiterDeviceId, i.CircuitType, processTag, i.RegistrationStatus,
                    i.IsAvailable, loadChildren);

                circuitsResult.Add(circuit);
            }

            return circuitsResult;
        }

        /// <summary>
        /// Builds one Circuit from the projected columns. Settings are always loaded, while sensors
        /// and limiter depend on loadChildren.
        /// </summary>
        private CircuitBase GetCircuit(
            Guid circuitId,
            string externalId,
            Guid controllerId,
            string circuitName,
            int circuitNumber,
            Guid? limiterId,
            Type circuitType,
            ProcessTag processTag,
            string registrationStatus,
            bool isAvailable,
            bool loadChildren)
        {
            // Only setting rows whose type names a defined EmbryxCircuitSetting are kept. Rows
            // with other names are dropped, and the name match is case-sensitive.
            var settings = DeviceHelper.GetDeviceSettings(_contextProvider, [circuitId])
                .ToLookup(o => o.DeviceId)[circuitId]
                .Where(i => Enum.IsDefined(typeof(EmbryxCircuitSetting), i.SettingType))
                .Select(j => new CircuitSetting(Enum.Parse<EmbryxCircuitSetting>(j.SettingType), j.SettingUnit,
                    j.CurrentValue, j.RequestedValue,
                    j.DeviceIndex)).ToList();

            // Without children the sensor list is empty, so the current, ground and temperature
            // sensors below come out null or empty.
            var sensors = loadChildren ? _sensorRepository.FindByCircuitId(circuitId).ToList() : [];
            // Groups the device indexes by setting type. Example: two PowerState rows with indexes
            // 0 and 1 give PowerState mapped to [0, 1].
            var deviceIndexes = settings.GroupBy(i => i.Setting).ToDictionary(i => i.Key, g => g.Select(j => j.DeviceIndex).ToArray());

            Limiter limiter = null;
            // The limiter is loaded only when the circuit has one and children are requested.
            if (limiterId != null && loadChildren)
                limiter = _limiterRepository.GetById(limiterId.Value, true);

            // The first current sensor and the first ground sensor are used, along with all RTDs.
            // A null registration status defaults to Configured, and any other unknown name makes
            // Enum.Parse throw.
            var circuitResult = new Circuit(
                circuitId,
                controllerId,
                circuitName,
                circuitNumber,
                externalId,
                settings,
                sensors.OfType<CurrentSensor>().FirstOrDefault(),
                sensors.OfType<GroundCurrentSensor>().FirstOrDefault(),
                sensors.OfType<RTD>(),
                limiter,
                processTag?.Name,
                Enum.Parse<DeviceRegistrationStatus>(registrationStatus ?? nameof(DeviceRegistrationStatus.Configured)),
                isAvailable);

            // Device indexes are set after construction, from the grouping made above.
            circuitResult.SetDeviceIndexes(deviceIndexes);
            return circuitResult;
        }

        /// <summary>
        /// Shared by Delete, by disabling power, and by unmapping in Update, so all three clear the
        /// same live data.
        /// </summary>
        private void RemoveDeactivatedLiveReadingAndAlarm(Guid circuitId)
        {
            _readingRepository.RemoveDeactivatedLiveReading(circuitId);
            _alarmRepository.RemoveDeactivatedLiveAlarm(circuitId);
        }
    }
}
