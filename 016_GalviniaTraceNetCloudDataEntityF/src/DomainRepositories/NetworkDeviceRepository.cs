/*
 * Loads and stores network devices of three kinds (VirtualBridge, Bonefish and Swordfish) through
 * the Entity Framework context held by IEfContextProvider. Reads join each NetworkDevice row to
 * its Device row whose EndDate is null, then add settings from DeviceHelper and firmware data from
 * the EF firmware repository to build domain objects. Update replays a device's pending domain
 * events onto tracked EF rows and skips events whose old value no longer matches what is stored.
 * Insert adds the Device, NetworkDevice and setting rows and saves them together. Delete checks
 * that no active controller or panel still points at the device, then hands termination to
 * DeviceHelper.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Repositories;


namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    /// <summary>
    /// Every query reads the current context from _contextProvider on each call, so all methods
    /// share whatever context and change tracker the provider supplies at that moment.
    /// </summary>
    public class NetworkDeviceRepository : INetworkDeviceRepository
    {
        private readonly ILogHelper _logHelper;
        private readonly IEfContextProvider _contextProvider;
        /// <summary>
        /// Used only by Update, to insert or update firmware update progress rows when firmware
        /// events are replayed.
        /// </summary>
        private readonly IFirmwareInfoRepository _firmwareInfoRepository;
        /// <summary>
        /// Used only on the read path, to attach firmware version and update progress to each
        /// loaded device.
        /// </summary>
        private readonly IFirmwareInfoRepositoryEF _firmwareInfoRepositoryEf;

        public NetworkDeviceRepository(ILogHelper logHelper, IEfContextProvider contextProvider,
            IFirmwareInfoRepository firmwareInfoRepository,
            IFirmwareInfoRepositoryEF firmwareInfoRepositoryEf)
        {
            _logHelper = logHelper;
            _contextProvider = contextProvider;
            _firmwareInfoRepository = firmwareInfoRepository;
            _firmwareInfoRepositoryEf = firmwareInfoRepositoryEf;
        }

        public NetworkDeviceBase GetById(Guid networkDeviceId, bool loadChildren)
        {
            // SingleOrDefault returns null when no active device has this id and throws if more
            // than one matches.
            return GetNetworkDevices(networkDeviceId).SingleOrDefault();
        }

        public NetworkDeviceBase GetByName(string entityName)
        {
            // Matches the stored name exactly, so a caller gets null if no device has that name
            // and an exception if several do.
            return GetNetworkDevices(name: entityName).SingleOrDefault();
        }

        /// <summary>
        /// All filters are optional, and a null or missing filter does not restrict the result.
        /// With no arguments it returns every device whose Device row is still active.
        /// </summary>
        private IEnumerable<NetworkDeviceBase> GetNetworkDevices(Guid? networkDeviceId = null, string? externalId = null, string? name = null, bool withCompleteFirmware = false)
        {
            // The external id is lowercased before the comparison below. A caller passing "AB12"
            // is therefore matched against "ab12".
            externalId = externalId?.ToLower();
            // The join on DeviceId with EndDate == null keeps only the current Device row. Ended
            // rows stay in the table as history, for example after a serial number change.
            var networkDevices = from n in _contextProvider.CurrentContext.NetworkDevice
                                 join d in _contextProvider.CurrentContext.Device on n.NetworkDeviceId equals d.DeviceId
                                 where d.EndDate == null
                                 select new
                      {
                          n.NetworkDeviceId,
                          d.ExternalId,
                          n.Name,
                          n.IsAvailable,
                          n.LocationId,
                          d.DeviceType,
                      };

            // The filters are added to the deferred query. Each clause collapses to true when its
            // argument is absent, so the query is translated and sent to the database only when it
            // is enumerated.
            networkDevices = networkDevices.Where(c =>
                (null == externalId || c.ExternalId.Equals(externalId))
                && (!networkDeviceId.HasValue || c.NetworkDeviceId.Equals(networkDeviceId))
                && (null == name || c.Name.Equals(name)));

            // This enumerates the filtered query once to collect the device ids and fetches their
            // settings in a single batch, so the loop below needs no per-device settings query.
            // The foreach then enumerates the query a second time.
            var deviceSettings = DeviceHelper.GetDeviceSettings(_contextProvider,
                networkDevices.Select(i => i.NetworkDeviceId).ToList());

            var networkDeviceList = new List<NetworkDeviceBase>();
            foreach (var item in networkDevices)
            {
                // Firmware is looked up one device at a time by external id. Because of the
                // null-conditional operator, the firmware version and progress are null when the
                // repository is null or returns nothing.
                var firmwareInformation = _firmwareInfoRepositoryEf?.GetDeviceFirmwareInformation(item.ExternalId, withCompleteFirmware);

                var firmwareVersion = firmwareInformation?.FirmwareVersion;
                var firmwareUpdateProgress = firmwareInformation?.UpdateProgress;
                // The stored DeviceType string must name a DeviceType member, otherwise Enum.Parse
                // throws. Insert stores GetType().Name, so a Bonefish instance is saved as
                // "Bonefish" and parses back to DeviceType.Bonefish.
                var deviceType = Enum.Parse<DeviceType>(item.DeviceType);

                // Keeps only this device's settings whose SettingType string names a defined
                // EmbryxNetworkDeviceSetting, so unknown or other setting rows such as "Name" are
                // dropped before Enum.Parse can throw on them. The result is a deferred sequence
                // over deviceSettings, evaluated each time the domain object enumerates it.
                var networkDeviceSettings = deviceSettings.Where(i =>
                    i.DeviceId.Equals(item.NetworkDeviceId) &&
                    Enum.IsDefined(typeof(EmbryxNetworkDeviceSetting), i.SettingType)).Select(j =>
                    new NetworkDeviceSetting(
                        Enum.Parse<EmbryxNetworkDeviceSetting>(j.SettingType),
                        j.SettingUnit,
                        j.CurrentValue,
                        j.RequestedValue)).AsEnumerable();

                // Chooses the concrete class from the parsed type. Any DeviceType other than these
                // three throws, which aborts the whole load, not just that one device.
                NetworkDeviceBase networkDevice = deviceType switch
                {
                    DeviceType.VirtualBridge => new VirtualBridge(item.NetworkDeviceId, item.Name,
                        item.ExternalId, firmwareVersion, firmwareUpdateProgress, item.IsAvailable,
                        item.LocationId, networkDeviceSettings, _logHelper),
                    DeviceType.Bonefish => new Bonefish(item.NetworkDeviceId, item.Name, item.ExternalId,
                        firmwareVersion, firmwareUpdateProgress, item.IsAvailable, item.LocationId,
                        networkDeviceSettings, _logHelper),
                    DeviceType.Swordfish => new Swordfish(item.NetworkDeviceId, item.Name, item.ExternalId,
                        firmwareVersion, firmwareUpdateProgress, item.IsAvailable, item.LocationId,
                        networkDeviceSettings, _logHelper),
                    _ => throw new ArgumentOutOfRangeException()
                };

                networkDeviceList.Add(networkDevice);
            }

            return networkDeviceList;
        }

        public NetworkDeviceBase GetByExternalId(string externalId, bool withCompleteFirmware = false)
        {
            // Single throws when no active device has this external id, unlike GetById and
            // GetByName, which return null.
            return GetNetworkDevices(null, externalId, null, withCompleteFirmware).Single();
        }

        public bool Exists(string externalId)
        {
            // The id is lowercased exactly as in GetNetworkDevices, so both lookups agree on which
            // rows match.
            externalId = externalId?.ToLower();

            // The query only counts active Device rows. An external id that belonged to an ended
            // Device row does not make Exists true.
            var networkDevices = from n in _contextProvider.CurrentContext.NetworkDevice
                                 join d in _contextProvider.CurrentContext.Device on n.NetworkDeviceId equals d.DeviceId
                                 where d.ExternalId == externalId && d.EndDate == null
                                 select new
                                 {
                                     d.ExternalId
                                 };

            return networkDevices
                .Any();
        }

        /// <summary>
        /// Returns the serial numbers of active network devices whose first two characters,
        /// lowercased, equal prefix. A blank or whitespace prefix returns an empty set and skips
        /// the query.
        /// </summary>
        public HashSet<string> GetExistingVirtualSerialNumber(string prefix)
        {
            if (string.IsNullOrEmpty(prefix.Trim()))
            {
                return new HashSet<string>();
            }

            // The comparison runs in SQL on LOWER(SUBSTRING(SerialNumber, 1, 2)), and prefix is
            // sent unchanged. A prefix "ab" matches serial "AB0042", while a prefix "AB" matches
            // nothing.
            var query = @"select d.SerialNumber from NetworkDevice nd
                            inner join Device d on nd.NetworkDeviceId = d.DeviceId and d.EndDate is null
                            where LOWER(SUBSTRING(d.SerialNumber, 1, 2)) = @prefix";

            var efContext = _contextProvider.CurrentContext;            
            var dataTable = new DataTable();
            // Raw ADO.NET runs on the connection behind the EF context, so the command uses that
            // context's connection rather than a separate one.
            using (var command = efContext.Database.GetDbConnection().CreateCommand())
            {
                command.CommandText = query.ToString();

                // The prefix is bound as a parameter, not concatenated into the SQL text.
                var prefixParameter = command.CreateParameter();
                prefixParameter.ParameterName = "@prefix";
                prefixParameter.Value = prefix;
                command.Parameters.Add(prefixParameter);

                // OpenConnection is needed because ExecuteReader requires an open connection, and
                // EF does not open it for a raw command.
                efContext.Database.OpenConnection();
                using (var dataReader = command.ExecuteReader())
                {
                    // DataTable.Load reads the whole result set, so the reader can be disposed
                    // before the rows are processed.
                    dataTable.Load(dataReader);
                }
            }

            // The HashSet collapses duplicate serial numbers into one entry.
            var serialNumberList = new HashSet<string>();
            foreach (DataRow row in dataTable.Rows)
            {
                serialNumberList.Add(row["SerialNumber"].ToString());
            }

            return serialNumberList;
        }

        /// <summary>
        /// Same check as Exists(string), but keyed on DeviceId. Update calls it to reject devices
        /// that are missing or already ended.
        /// </summary>
        public bool Exists(Guid controllerId)
        {
            var networkDevices = from n in _contextProvider.CurrentContext.NetworkDevice
                                 join d in _contextProvider.CurrentContext.Device on n.NetworkDeviceId equals d.DeviceId
                                 where d.DeviceId == controllerId && d.EndDate == null
                                 select new
                                 {
                                     d.ExternalId
                                 };

            return networkDevices
                .Any();
        }

        /// <summary>
        /// Returns DeviceHelper.TerminateDevice's result, and only after both reference checks
        /// pass. A referenced device makes the method throw TraceNetCloudException before anything
        /// changes.
        /// </summary>
        public bool Delete(Guid networkDeviceId)
        {
            var efContext = _contextProvider.CurrentContext;

            // Only controllers whose own Device row is still active count. A controller that has
            // already been ended does not block the delete.
            if (efContext.Controller.Join(efContext.Device, c => c.ControllerId, d => d.DeviceId, (c, d) => new { c, d })
                            .Where(h => h.d.EndDate == null && h.c.NetworkDeviceId == networkDeviceId)
                            .Select(h => h.c.ControllerId).Any())
            {
                throw new TraceNetCloudException(
                    "Can't delete NetworkDevice because an existing controller still references it.");
            }

            // Panels have no active-row filter here, so any GenesisPanel row that still holds this
            // NetworkDeviceId blocks the delete.
            var panel = efContext.GenesisPanel.Where(p =>
                p.NetworkDeviceId.HasValue && p.NetworkDeviceId.Value == networkDeviceId);

            if (panel.Select(p => p).Any())
            {
                throw new TraceNetCloudException(
                    "Can't delete NetworkDevice because an existing Panel still references it.");
            }

            return DeviceHelper.TerminateDevice(_contextProvider, networkDeviceId);
        }

        /// <summary>
        /// A null device throws, and a device without changes returns before any database access.
        /// Otherwise each pending event is applied to tracked EF rows. Update itself calls no
        /// SaveChanges.
        /// </summary>
        public void Update(NetworkDeviceBase networkDevice)
        {
            if (networkDevice == null)
            {
                throw new ArgumentNullException(nameof(networkDevice));
            }

            if (!networkDevice.HasChanges)
            {
                return;
            }

            // This also rejects a device whose Device row has been ended, since Exists(Guid) only
            // sees active rows.
            if (!Exists(networkDevice.DeviceId))
            {
                throw new EntityNotFoundException($"{networkDevice.GetType().Name} with ID {networkDevice.DeviceId} was not found");
            }

            var efContext = _contextProvider.CurrentContext;
            // networkDeviceEf is loaded and tracked once and shared by every case below, so
            // several rename or relocation events in one batch build on each other's changes.
            var networkDeviceEf = efContext.NetworkDevice.Single(i => i.NetworkDeviceId.Equals(networkDevice.DeviceId));
            var deviceSettings =
                DeviceHelper.GetDeviceSettings(_contextProvider, new List<Guid> { networkDevice.DeviceId });
            // Settings are keyed by (SettingType, DeviceIndex). ToDictionary throws if the batch
            // holds two rows with the same pair.
            var deviceSettingDictionary =
                deviceSettings.ToDictionary(o => (o.SettingType, o.DeviceIndex), o => o);

            // The loop iterates a copied list of pending events. Events of any type not matched
            // below are ignored.
            foreach (var domainEvent in networkDevice.GetPendingEvents().ToList())
            {
                switch (domainEvent)
                {
                    case BonefishSerialNumberChangedEvent settingEvent:
                    {
                        var device = efContext.Device.Single(o =>
                            o.DeviceId == networkDevice.DeviceId && !o.EndDate.HasValue);

                        // Applied only while the active row still carries the old id. A stale
                        // event is skipped via continue and the remaining events are still
                        // processed.
                        if (device.ExternalId != settingEvent.OldEmbryxId.ToString())
                        {
                            continue;
                        }

                        var newExternalId = settingEvent.NewEmbryxId.ExternalId;
                        // The serial change never rewrites ExternalId in place. The current Device
                        // row is ended and a new active row with the same DeviceId is added, so
                        // the history survives and readers that filter on EndDate == null see only
                        // the new id.
                        device.EndDate = DateTimeOffset.UtcNow;
                        efContext.Entry(device).State = EntityState.Modified;

                        efContext.Device.Add(
                            DeviceHelper.AddDevice(networkDevice.DeviceId, newExternalId,
                                networkDevice.GetType().Name));
                        break;
                    }
                    case SwordfishRenamedEvent nameEvent:
                    {
                        // Each rename, relocation and availability case first checks that the
                        // stored value still equals the event's old value. If not, the event is
                        // skipped.
                        if (networkDeviceEf.Name != nameEvent.OldName)
                        {
                            continue;
                        }

                        networkDeviceEf.Name = nameEvent.NewName;
                        efContext.Entry(networkDeviceEf).State = EntityState.Modified;
                        break;
                    }
                    case BonefishRenamedEvent nameEvent:
                    {
                        if (networkDeviceEf.Name != nameEvent.OldName)
                        {
                            continue;
                        }

                        networkDeviceEf.Name = nameEvent.NewName;
                        efContext.Entry(networkDeviceEf).State = EntityState.Modified;
                        break;
                    }
                    case NetworkDeviceRelocatedEvent relocationEvent:
                    {
                        if (networkDeviceEf.LocationId != relocationEvent.OldLocationId)
                        {
                            continue;
                        }

                        networkDeviceEf.LocationId = relocationEvent.NewLocationId;
                        efContext.Entry(networkDeviceEf).State = EntityState.Modified;
                        break;
                    }
                    case NetworkDeviceAvailabilityChangedEvent statusEvent:
                    {
                        if (networkDeviceEf.IsAvailable != statusEvent.OldStatus)
                        {
                            continue;
                        }

                        networkDeviceEf.IsAvailable = statusEvent.NewStatus;
                        efContext.Entry(networkDeviceEf).State = EntityState.Modified;
                        // Besides flipping IsAvailable, this records a "DeviceAvailability" status
                        // entry holding the new value as text, such as "True".
                        DeviceHelper.AddDeviceStatus(_contextProvider, statusEvent.DeviceId, statusEvent.ExternalId,
                            "DeviceAvailability", statusEvent.NewStatus.ToString(), DateTimeOffset.Now);
                        break;
                    }
                    case NetworkDeviceSettingChangedEvent settingEvent:
                    {
                        // TryGetValue leaves deviceSettingEf null when no row exists for this type
                        // and index. The null is passed on to DeviceHelper.UpdateDeviceSetting,
                        // and a null new value or unit becomes an empty string. The same new value
                        // is passed twice, as current and as requested.
                        deviceSettingDictionary.TryGetValue((settingEvent.SettingType.ToString(), settingEvent.DeviceIndex), out var deviceSettingEf);

                        DeviceHelper.UpdateDeviceSetting(_contextProvider, networkDevice.DeviceId, deviceSettingEf,
                            settingEvent.SettingType.ToString(),
                            settingEvent.NewValue?.ToString() ?? string.Empty,
                            settingEvent.NewValue?.ToString() ?? string.Empty,
                            settingEvent.Unit?.ToString() ?? string.Empty,
                            settingEvent.DeviceIndex);

                        break;
                    }
                    case IndexedSettingChangedEvent settingEvent:
                    {
                        // The existing row is found by the old index, but the write uses the new
                        // index, so a setting can move from one index to another.
                        deviceSettingDictionary.TryGetValue((settingEvent.SettingType.ToString(), settingEvent.OldIndexedUnitValue.Index), out var deviceSettingEf);

                        DeviceHelper.UpdateDeviceSetting(_contextProvider, networkDevice.DeviceId, deviceSettingEf,
                                settingEvent.SettingType.ToString(),
                            settingEvent.NewIndexedUnitValue?.Value?.ToString() ?? string.Empty,
                                settingEvent.NewIndexedUnitValue?.Value?.ToString() ?? string.Empty,
                            settingEvent.NewIndexedUnitValue.Unit?.ToString() ?? string.Empty,
                            settingEvent.NewIndexedUnitValue.Index);

                        break;
                    }
                    case NetworkDeviceSettingChangeRequestedEvent settingEvent:
                    {
                        var expectedSetting = settingEvent.SettingType;
                        var expectedSettingType = expectedSetting.ToString();

                        deviceSettingDictionary.TryGetValue((expectedSettingType, settingEvent.DeviceIndex), out var deviceSettingEf);

                        // A requested change is refused when the stored current value differs from
                        // the one the caller last saw, ignoring case. Stored "On" with event "on"
                        // passes, while stored "Off" throws and stops the remaining events.
                        if (deviceSettingEf != null && !deviceSettingEf.CurrentValue.Equals(settingEvent.CurrentValue, StringComparison.InvariantCultureIgnoreCase))
                            throw new Exception("This Setting was updated by the Controller. Please reload and try again.");

                        // This case passes the event's own NetworkDeviceId, and the indexed case
                        // below passes its DeviceId. The other setting cases use
                        // networkDevice.DeviceId.
                        DeviceHelper.UpdateDeviceSetting(_contextProvider, settingEvent.NetworkDeviceId,
                            deviceSettingEf,
                            expectedSettingType,
                            settingEvent.CurrentValue,
                            settingEvent.RequestedValue,
                            settingEvent.OldSettingUnit,
                            settingEvent.DeviceIndex);

                        break;
                    }
                    case IndexedSettingChangeRequestedEvent settingEvent:
                    {
                        var expectedSettingType = settingEvent.SettingType.ToString();

                        deviceSettingDictionary.TryGetValue((expectedSettingType, settingEvent.CurrentIndexedUnitValue.Index), out var deviceSettingEf);

                        if (deviceSettingEf != null && !deviceSettingEf.CurrentValue.Equals(settingEvent.CurrentIndexedUnitValue.Value, StringComparison.InvariantCultureIgnoreCase))
                            throw new Exception("This Setting was updated by the Controller. Please reload and try again.");

                        DeviceHelper.UpdateDeviceSetting(_contextProvider, settingEvent.DeviceId,
                            deviceSettingEf,
                            expectedSettingType,
                            settingEvent.CurrentIndexedUnitValue.Value,
                            settingEvent.RequestedIndexedUnitValue.Value,
                            settingEvent.CurrentIndexedUnitValue.Unit,
                            settingEvent.CurrentIndexedUnitValue.Index);

                        break;
                    }
                    case FirmwareUpdateFailedEvent firmwareInfoEvent:
                    {
                        // Failed, started, progress-reported and completed events each insert a
                        // new progress row. Only a completion date change updates one in place.
                        _firmwareInfoRepository.InsertFirmwareUpdateProgress(firmwareInfoEvent.DeviceId, firmwareInfoEvent.FirmwareUpdateProgress);

                        break;
                    }
                    case FirmwareUpdateStartedEvent firmwareInfoEvent:
                    {
                        _firmwareInfoRepository.InsertFirmwareUpdateProgress(firmwareInfoEvent.DeviceId, firmwareInfoEvent.NewFirmwareUpdateProgress);

                        break;
                    }
                    case FirmwareUpdateProgressReportedEvent firmwareInfoEvent:
                    {
                        _firmwareInfoRepository.InsertFirmwareUpdateProgress(firmwareInfoEvent.DeviceId, firmwareInfoEvent.FirmwareUpdateProgress);

                        break;
                    }
                    case FirmwareUpdateCompletionDateChangedEvent firmwareInfoEvent:
                    {
                        _firmwareInfoRepository.UpdateFirmwareUpdateProgress(firmwareInfoEvent.DeviceId, firmwareInfoEvent.UpdateProgress);

                        break;
                    }
                    case DeviceFirmwareUpdateCompletedEvent firmwareInfoEvent:
                    {
                        _firmwareInfoRepository.InsertFirmwareUpdateProgress(firmwareInfoEvent.DeviceId, firmwareInfoEvent.FirmwareUpdateProgress);

                        break;
                    }
                    case NetworkDeviceFirmwareVersionChangedEvent fwVersionEvent:
                    {
                        // Firmware version and date are overwritten without comparing them to an
                        // old value.
                        networkDeviceEf.FirmwareVersion = fwVersionEvent.NewFirmwareVersion;
                        efContext.Entry(networkDeviceEf).State = EntityState.Modified;
                        break;
                    }
                    case NetworkDeviceFirmwareDateChangedEvent fwDateEvent:
                    {
                        networkDeviceEf.FirmwareDate = fwDateEvent.NewFirmwareDate;
                        efContext.Entry(networkDeviceEf).State = EntityState.Modified;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The concrete class name becomes the stored DeviceType, which GetNetworkDevices later
        /// parses back into the enum.
        /// </summary>
        public void Insert(NetworkDeviceBase newNetworkDevice)
        {
            InsertNetworkDevice(newNetworkDevice.DeviceId, newNetworkDevice.Name, newNetworkDevice.GetType().Name,
                newNetworkDevice.ExternalId, newNetworkDevice.IsAvailable, newNetworkDevice.LocationId, newNetworkDevice.Settings);
        }

        /// <summary>
        /// The hasCommsError argument is written to IsAvailable as it is. Only the Dictionary
        /// values are used for each setting's current value, requested value and unit, and the keys
        /// give its type.
        /// </summary>
        private void InsertNetworkDevice(Guid deviceId, string deviceName, string typeofdevice, string externalId,
            bool hasCommsError, Guid? locationId,
            IReadOnlyDictionary<EmbryxNetworkDeviceSetting, NetworkDeviceSetting> settings)
        {
            var efContext = _contextProvider.CurrentContext;

            var networkDevice = new NetworkDeviceEF
            {
                NetworkDeviceId = deviceId,
                Name = deviceName,
                DeviceType = typeofdevice,
                IsAvailable = hasCommsError,
                LocationId = locationId
            };

            // The Device row and the NetworkDevice row share deviceId, which is what the read-side
            // join relies on.
            efContext.Device.Add(
                DeviceHelper.AddDevice(deviceId, externalId, typeofdevice));
            efContext.NetworkDevice.Add(networkDevice);

            // Settings are written without a DeviceIndex. Each setting's StartDate is the UTC time
            // the loop reaches it.
            foreach (var (key, value) in settings)
            {
                var settingType = key;
                var setting = value;
                var device = new DeviceSettingEF
                {
                    DeviceId = deviceId,
                    SettingType = settingType.ToString(),
                    StartDate = DateTimeOffset.UtcNow,
                    CurrentValue = setting.CurrentValue,
                    RequestedValue = setting.RequestedValue,
                    SettingUnit = setting.Unit
                };

                efContext.DeviceSetting.Add(device);
            }
            
            // An extra "Name" setting row is created with the device name as both current and
            // requested value. GetNetworkDevices drops it on load because "Name" must name an
            // EmbryxNetworkDeviceSetting to pass its filter.
            DeviceHelper.CreateNameSetting(_contextProvider, networkDevice.NetworkDeviceId, "Name", networkDevice.Name, networkDevice.Name);

            // A single SaveChanges commits the Device row, the NetworkDevice row and every setting
            // row added above, unlike Update, which leaves saving to others.
            efContext.SaveChanges();
        }

        public IEnumerable<NetworkDeviceBase> GetAll()
        {
            // Equivalent to GetNetworkDevices with no filters: all devices with an active Device
            // row, each with firmware looked up individually.
            return GetNetworkDevices();
        }

        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            throw new NotImplementedException();
        }
    }
}
