/*
 * Stores and loads Limiter controllers through Entity Framework, spreading each one over a
 * controller row, a dated device row that holds its external id, and device setting rows. Reads go
 * through one shared query that joins controllers to their open device row (null EndDate). That
 * query rebuilds Limiter objects with their settings and, when asked, their circuits from the
 * circuit repository. Update replays the entity's pending events against the loaded rows and saves
 * once at the end. A serial number change ends the open device row and adds a new one, so every
 * lookup that filters on a null EndDate sees only the latest row.
 */
using System.Linq.Expressions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.Devices;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
#pragma warning disable CS8605 // Unboxing may return null.

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class LimiterRepository : ILimiterRepository
    {
        private readonly IEfContextProvider _contextProvider;
        private readonly ILimiterCircuitRepository _limiterCircuitRepository;

        public LimiterRepository(
            IEfContextProvider contextProvider,
            ILimiterCircuitRepository limiterCircuitRepository)
        {
            _contextProvider = contextProvider;
            _limiterCircuitRepository = limiterCircuitRepository;
        }

        /// <summary>
        /// The caller must supply a controller id that is not already stored, as no existence check
        /// is made here; the controller, device and setting rows are all written by the single
        /// SaveChanges at the end.
        /// </summary>
        public void Insert(Limiter newLimiter)
        {
            var db = _contextProvider.CurrentContext;

            // A Guid.Empty panel is stored as null, and ControllerType stores the runtime class
            // name, which GetLimiters compares with nameof(Limiter), so only instances whose
            // runtime class is named Limiter are found again by the read query.
            var controller = new ControllerEF
            {
                ControllerId = newLimiter.ControllerId,
                Name = newLimiter.Name,
                ControllerType = newLimiter.GetType().Name,
                PanelId = newLimiter.PanelId == Guid.Empty ? null : newLimiter.PanelId,
                RegistrationStatus = newLimiter.RegistrationStatus.ToString(),
                NetworkDeviceId = newLimiter.BonefishId
            };

            db.Device.Add(DeviceHelper.AddDevice(newLimiter.ControllerId, newLimiter.ExternalId, newLimiter.GetType().Name));

            // A name setting is built from the limiter's name only when the supplied settings lack
            // one, because the loop below already writes any Name setting that is present.
            if (!newLimiter.Settings.ContainsKey(EmbryxControllerSetting.Name))
            {
                DeviceHelper.CreateNameSetting(_contextProvider, newLimiter.ControllerId,
                    EmbryxControllerSetting.Name.ToString(), newLimiter.Name, newLimiter.Name);
            }

            db.Controller.Add(controller);

            // Each setting row starts at the current time and stores its key's enum name as
            // SettingType, which GetLimiters later parses back into EmbryxControllerSetting.
            foreach (var setting in newLimiter.Settings)
            {
                var controllerSetting = new DeviceSettingEF
                {
                    DeviceId = controller.ControllerId,
                    SettingType = setting.Key.ToString(),
                    StartDate = DateTimeOffset.UtcNow,
                    CurrentValue = setting.Value.CurrentValue,
                    RequestedValue = setting.Value.RequestedValue,
                    SettingUnit = setting.Value.Unit
                };

                db.DeviceSetting.Add(controllerSetting);
            }

            db.SaveChanges();
        }

        /// <summary>
        /// Shared query behind the lookups. Each filter left null is ignored, so calling with no
        /// arguments returns every Limiter controller with an open device row. Controllers of any
        /// other type are excluded by the query.
        /// </summary>
        private IEnumerable<Limiter> GetLimiters(
            Guid? limiterId = null,
            Guid? networkDeviceId = null,
            Guid? panelId = null,
            string name = null,
            bool loadChildren = true)
        {
            var db = _contextProvider.CurrentContext;

            // Requiring a null EndDate on the joined device row keeps only the open row, so a
            // controller whose device was ended by deletion or a serial number change drops out;
            // the projection pulls just the columns needed to build a Limiter.
            var limiters = db.Controller
                .Join(db.Device, c => c.ControllerId, d => d.DeviceId, (c, d) => new {c, d})
                .Where(c => c.d.EndDate == null && c.c.ControllerType == nameof(Limiter))
                .Select(i => new
                {
                    i.c.ControllerId,
                    i.d.ExternalId,
                    i.c.Name,
                    i.c.NetworkDeviceId,
                    i.c.PanelId,
                    i.c.ControllerType,
                    i.c.ControllerSubType,
                    i.c.RegistrationStatus,
                    i.c.IsAvailable
                })
                .Where(c =>
                    (!limiterId.HasValue || c.ControllerId.Equals(limiterId)) &&
                    (!networkDeviceId.HasValue || c.NetworkDeviceId.Equals(networkDeviceId)) &&
                    (!panelId.HasValue || c.PanelId.Equals(panelId)) &&
                    (null == name || c.Name.Equals(name)));

            // Settings for all matched controllers are fetched in one call and filtered per
            // limiter in memory below, instead of one query per limiter; the limiters query is
            // enumerated again by the foreach.
            var deviceSettings = DeviceHelper.GetDeviceSettings(_contextProvider, limiters.Select(i => i.ControllerId).ToList());

            var items = new List<Limiter>();
            foreach (var item in limiters)
            {
                // The query already limits ControllerType to nameof(Limiter), so this parse yields
                // DeviceType.Limiter and the switch's throwing branch is not reached for rows from
                // this query.
                var deviceType = Enum.Parse<DeviceType>(item.ControllerType);

                // Rows whose SettingType is not a member name of EmbryxControllerSetting are
                // dropped before Enum.Parse, so unknown types in the table cannot make it throw;
                // for example a row typed Name is kept because the enum defines Name.
                var settings = deviceSettings
                    .Where(i => i.DeviceId.Equals(item.ControllerId) &&
                                Enum.IsDefined(typeof(EmbryxControllerSetting), i.SettingType))
                    .Select(j =>
                        new ControllerSetting(
                            Enum.Parse<EmbryxControllerSetting>(j.SettingType),
                            j.SettingUnit,
                            j.CurrentValue,
                            j.RequestedValue,
                            j.DeviceIndex))
                    .AsEnumerable();

                // An unparseable registration status falls back to NotRegistered rather than throwing.
                if (!Enum.TryParse<DeviceRegistrationStatus>(item.RegistrationStatus, out var registrationStatus))
                {
                    registrationStatus = DeviceRegistrationStatus.NotRegistered;
                }

                // Circuits cost one repository call per limiter and are fetched only when
                // loadChildren is true; otherwise the Limiter gets an empty list.
                var circuits = loadChildren ? _limiterCircuitRepository
                    .FindByLimiterId(item.ControllerId).ToList() : [];

                var itm = deviceType switch
                {
                    DeviceType.Limiter => new Limiter(
                        item.ControllerId,
                        item.ExternalId,
                        item.NetworkDeviceId,
                        item.Name,
                        settings,
                        circuits,
                        registrationStatus,
                        item.IsAvailable
                    ),
                    _ => throw new ArgumentOutOfRangeException()
                };

                if (itm != null) items.Add(itm);
            }

            return items;
        }

        public Limiter GetById(Guid limiterId, bool loadChildren)
        {
            // SingleOrDefault returns null when nothing matches and throws if more than one open
            // row matches the id.
            return GetLimiters(limiterId, loadChildren: loadChildren).SingleOrDefault();
        }

        public Limiter GetByName(string entityName)
        {
            // Children are always loaded here, and SingleOrDefault throws if two open limiters
            // share the name.
            return GetLimiters(name: entityName).SingleOrDefault();
        }

        public Domain.Entities.Configuration.Controllers.Limiter GetByCircuit(Guid circuitId, bool loadChildren)
        {
            // The result is null both when the circuit id is unknown and when the circuit has no
            // LimiterDeviceId.
            var limiterId = _contextProvider.CurrentContext.Circuit
                .SingleOrDefault(circuit => circuit.CircuitId == circuitId)?.LimiterDeviceId;

            return limiterId.HasValue ? GetById(limiterId.Value, loadChildren) : null;
        }

        public void Update(Limiter limiter)
        {
            if (limiter == null)
                throw new ArgumentNullException(nameof(limiter));

            // An entity without changes returns before any database read, so even a missing
            // limiter is not reported in that case.
            if (!limiter.HasChanges)
                return;

            // Exists looks for an open device row with no check of controller type, and the two
            // Single calls below depend on it; without it a missing limiter would raise
            // InvalidOperationException from Single instead of EntityNotFoundException.
            if(!Exists(limiter.ControllerId))
                throw new EntityNotFoundException($"{limiter.GetType().Name} with ID {limiter.ControllerId} was not found");

            var db = _contextProvider.CurrentContext;

            var existingController = db.Controller.Single(i => i.ControllerId.Equals(limiter.ControllerId));
            var existingDevice = db.Device.Single(o =>
                o.DeviceId == limiter.ControllerId && o.EndDate == null);

            var deviceSettings = DeviceHelper.GetDeviceSettings(_contextProvider, [limiter.ControllerId]);

            // The key pairs setting type with device index so one type can hold a value per index;
            // ToDictionary throws if two rows share both.
            var settings = deviceSettings
                .ToDictionary(o => (o.SettingType, o.DeviceIndex));

            // Events are replayed in order over a snapshot taken by ToList. Most cases apply a
            // change only when the stored value still equals the event's old value, so a change
            // already overwritten elsewhere is skipped silently rather than failing.
            foreach (var ievent in limiter.GetPendingEvents(false).ToList())
            {
                switch (ievent)
                {
                    case ControllerNameChangedEvent evt:
                        if (existingController.Name == evt.OldName)
                        {
                            existingController.Name = evt.NewName;
                            db.Entry(existingController).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        }
                        break;
                    case ControllerBonefishChangedEvent evt:
                        if (existingController.NetworkDeviceId == evt.PrevBonefishId)
                        {
                            existingController.NetworkDeviceId = evt.BonefishDeviceId;
                            db.Entry(existingController).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        }
                        break;
                    case ControllerRegistrationStatusChangedEvent evt:
                        if (existingController.RegistrationStatus == evt.OldValue.ToString())
                        {
                            existingController.RegistrationStatus = evt.NewValue.ToString();
                            db.Entry(existingController).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        }
                        break;
                    case ControllerPanelChangedEvent evt:
                        // Panel changes carry no old value and are applied without any comparison.
                        existingController.PanelId = evt.PanelId;
                        db.Entry(existingController).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                        break;
                    case ControllerSerialNumberChangedEvent evt:
                        // The open device row is ended now and a new row with the new external id
                        // is added. The old serial number's history is thus kept, while queries
                        // filtering on a null EndDate see only the new row.
                        if (existingDevice.ExternalId == evt.OldEmbryxId.ToString())
                        {
                            var externalId = evt.NewEmbryxId.ExternalId;

                            existingDevice.EndDate = DateTimeOffset.UtcNow;
                            db.Entry(existingDevice).State = Microsoft.EntityFrameworkCore.EntityState.Modified;

                            db.Device.Add(DeviceHelper.AddDevice(limiter.ControllerId, externalId, limiter.GetType().Name));
                        }
                        break;
                    case ControllerSettingChangedEvent evt:
                        // A missing stored setting leaves setting null, and the helper is still
                        // called with it; NewValue is passed as both the current and the requested
                        // value.
                        _ = settings.TryGetValue((evt.SettingType.ToString(), evt.DeviceIndex), out DeviceSettingEF setting);
                        DeviceHelper.UpdateDeviceSetting(_contextProvider, limiter.ControllerId, setting, evt.SettingType.ToString(),
                            evt.NewValue, evt.NewValue, evt.Unit, evt.DeviceIndex);
                        break;
                    case ControllerSettingChangeRequestedEvent evt:
                        settings.TryGetValue((evt.SettingType.ToString(), evt.DeviceIndex), out DeviceSettingEF existingSetting);
                        // A request is refused when the stored current value no longer matches the
                        // value it was based on, ignoring case: stored On with event on passes,
                        // while stored 10 with event 12 throws. With no stored row there is no
                        // check.
                        if (existingSetting != null && !existingSetting.CurrentValue.Equals(evt.CurrentValue, StringComparison.InvariantCultureIgnoreCase))
                        {
                            throw new Exception("This Setting was updated by the Limiter. Please reload and try again.");
                        }
                        DeviceHelper.UpdateDeviceSetting(_contextProvider, limiter.ControllerId, existingSetting, evt.SettingType.ToString(),
                            evt.CurrentValue, evt.RequestedValue, evt.Unit, evt.DeviceIndex);
                        break;
                    case DeviceAvailabilityChangedEvent evt:
                        // Availability is set only when the event names this controller's own id.
                        if (existingController.ControllerId == evt.DeviceId)
                        {
                            existingController.IsAvailable  = evt.NewStatus;
                        }
                        break;
                }
            }

            // Changes from the loop are saved together in this one call, which an exception inside
            // the loop prevents from being reached.
            db.SaveChanges();
        }

        public bool Delete(Guid limiterId)
        {
            return DeviceHelper.TerminateDevice(_contextProvider, limiterId);
        }

        public IEnumerable<Limiter> GetAll()
        {
            return GetLimiters();
        }

        /// <summary>
        /// Loose events are not taken here; Update stores the changes from the entity's pending events.
        /// </summary>
        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the external id of the open device row, or an empty string when there is none;
        /// controller type is not checked, and more than one open row makes SingleOrDefault throw.
        /// </summary>
        public string GetExternalId(Guid deviceId)
        {
            var db = _contextProvider.CurrentContext;

            var device = db.Controller
                .Join(db.Device, c => c.ControllerId, d => d.DeviceId, (c, d) => new { c, d })
                .Where(c => c.c.ControllerId == deviceId && c.d.EndDate == null)
                .Select(d => new { d.d.ExternalId })
                .SingleOrDefault();

            return device?.ExternalId ?? string.Empty;
        }

        public bool Exists(string externalId)
        {
            // Only the argument is lowercased while the stored ExternalId is compared as stored,
            // so a match relies on stored ids being lower case or on the database collation; any
            // controller type counts.
            externalId = externalId?.ToLower();

            var db = _contextProvider.CurrentContext;

            return db.Controller
                .Join(db.Device, c => c.ControllerId, d => d.DeviceId, (c, d) => new { c, d })
                .Where(c => c.d.ExternalId == externalId && c.d.EndDate == null)
                .Select(d => new { d.d.ExternalId })
                .Any();
        }

        public bool Exists(Guid limiterId)
        {
            var db = _contextProvider.CurrentContext;

            // Any controller type with an open device row counts, not only limiters.
            return db.Controller
                .Join(db.Device, c => c.ControllerId, d => d.DeviceId, (c, d) => new { c, d })
                .Where(c => c.c.ControllerId == limiterId && c.d.EndDate == null)
                .Select(d => new { d.d.ExternalId })
                .Any();
        }
    }
}
