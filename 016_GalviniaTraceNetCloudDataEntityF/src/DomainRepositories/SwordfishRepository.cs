/*
 * Stores and reads Swordfish gateways through the EF context that the context provider currently
 * holds, fetched again on each call. Insert adds a Device row, a NetworkDevice row and a Name
 * setting, then saves. Update marks only an availability change as modified and passes firmware
 * progress to the firmware repository, without calling SaveChanges itself. GetAll and GetMany
 * share one query that joins NetworkDevice to Device. Settings are then loaded in a second call,
 * and domain objects are built in memory. Delete hands the work to DeviceHelper.TerminateDevice.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories;

public partial class SwordfishRepository : ISwordfishRepository
{
    private readonly ILogHelper _logHelper;
    private readonly IEfContextProvider _contextProvider;
    private readonly IFirmwareInfoRepository _firmwareInfoRepository;

    public SwordfishRepository(ILogHelper logHelper, IEfContextProvider efContextProvider, IFirmwareInfoRepository firmwareInfoRepository)
    {
        _logHelper = logHelper;
        _contextProvider = efContextProvider;
        _firmwareInfoRepository = firmwareInfoRepository;
    }

    public void Insert(Swordfish swordfish)
    {
        EFContext context = _contextProvider.CurrentContext;

        // DeviceType holds the runtime type name, and GetSwordfish filters on nameof(Swordfish),
        // so only rows written from an exact Swordfish instance are read back.
        NetworkDeviceEF newNetworkDevice = new()
        {
            NetworkDeviceId = swordfish.DeviceId,
            Name = swordfish.Name,
            DeviceType = swordfish.GetType().Name
        };

        context.Device.Add(DeviceHelper.AddDevice(swordfish.DeviceId, swordfish.ExternalId, swordfish.GetType().Name));
        context.NetworkDevice.Add(newNetworkDevice);
        // The name is passed as both current and requested value, so a new gateway starts with no
        // pending name change.
        DeviceHelper.CreateNameSetting(_contextProvider, swordfish.DeviceId,  "Name", swordfish.Name, swordfish.Name);

        // SaveChanges comes after both Add calls, so the Device and NetworkDevice rows are written
        // in the same save.
        context.SaveChanges();
    }

    public IEnumerable<Swordfish> GetAll()
    {
        return GetSwordfish(null);
    }

    public IEnumerable<Swordfish> GetMany(IEnumerable<Guid> swordfishIds)
    {
        return GetSwordfish(swordfishIds);
    }

    public void Update(Swordfish swordfish)
    {
        if (swordfish == null)
        {
            throw new ArgumentNullException(nameof(swordfish));
        }

        // When there are no changes, firmware progress is not recorded either.
        if (!swordfish.HasChanges) return;

        EFContext context = _contextProvider.CurrentContext;

        // Single throws when no row, or more than one row, has this device id.
        NetworkDeviceEF current = context
            .NetworkDevice
            .Single(i => i.NetworkDeviceId.Equals(swordfish.DeviceId));

        if (current.IsAvailable != swordfish.IsAvailable)
        {
            current.IsAvailable = swordfish.IsAvailable;
            // Setting the state explicitly flags the entity so the next save on this context
            // writes it; nothing is saved here.
            context.Entry(current).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
        }

        // Runs for every changed gateway, whether or not availability changed.
        _firmwareInfoRepository.InsertFirmwareUpdateProgress(swordfish.DeviceId, swordfish.FirmwareUpdateProgress);
    }

    public bool Delete(Guid swordfishId)
    {
        return DeviceHelper.TerminateDevice(_contextProvider, swordfishId);
    }

    /// <summary>
    /// Loads the open gateways, all of them when swordfishIds is null, each with its open settings
    /// and its latest firmware update progress row (highest Id, as progress rows are only appended).
    /// </summary>
    private IEnumerable<Swordfish> GetSwordfish(IEnumerable<Guid>? swordfishIds)
    {
        EFContext context = _contextProvider.CurrentContext;
        // Null keeps the meaning "no filter". An empty list matches no gateways and returns an
        // empty result.
        var ids = swordfishIds?.ToList();

        // Only gateways whose Device row has no EndDate are returned.
        var records = (from n in context.NetworkDevice
                       join d in context.Device on n.NetworkDeviceId equals d.DeviceId
                       where d.EndDate == null && n.DeviceType == nameof(Swordfish) && (ids == null || ids.Contains(n.NetworkDeviceId))
                       let f = context.FirmwareUpdateProgress.Where(p => p.DeviceId == n.NetworkDeviceId).OrderByDescending(p => p.Id).FirstOrDefault()
                       select new SwordfishRecord(n.NetworkDeviceId, n.Name, d.ExternalId, n.IsAvailable, n.LocationId,
                           (Guid?)f.FirmwareInfoId, f.VersionNumber, (DateTimeOffset?)f.UpdateStartedDate,
                           f.UpdateCompletedDate, (EmbryxEnums.FirmwareUpdateStatus?)f.Status, (short?)f.Progress)).ToList();

        // Settings for every matched gateway are fetched in one call and then split per gateway in
        // memory.
        var settings = DeviceHelper.GetDeviceSettings(_contextProvider, records.Select(r => r.NetworkDeviceId).ToList());

        // Progress is built only when Status has a value. UpdateStartedDate is then expected to be
        // present and is passed twice, and a null Progress becomes 0.
        return records.Select(r => new Swordfish(r.NetworkDeviceId, r.Name, r.ExternalId, r.Version,
            r.Status.HasValue ? new FirmwareUpdateProgress(r.Version, r.Progress ?? 0, r.UpdateStartedDate!.Value, r.UpdateStartedDate.Value, r.UpdateCompletedDate, r.Status.Value, r.FirmwareInfoId) : null,
            r.IsAvailable, r.LocationId,
            settings.Where(i => i.DeviceId.Equals(r.NetworkDeviceId) && Enum.IsDefined(typeof(EmbryxNetworkDeviceSetting), i.SettingType))
                .Select(j => new NetworkDeviceSetting(Enum.Parse<EmbryxNetworkDeviceSetting>(j.SettingType), j.SettingUnit, j.CurrentValue, j.RequestedValue)),
            _logHelper)).ToList();
    }
}

/// <summary>
/// Holds one row of the GetSwordfish query. The firmware fields are null when the gateway has no
/// progress row.
/// </summary>
internal class SwordfishRecord
{
    /// <summary>
    /// Create an instance of <see cref="SwordfishRecord"/>
    /// </summary>
    public SwordfishRecord(Guid networkDeviceId, string name, string externalId, bool isAvailable, Guid? locationId, Guid? firmwareInfoId, string version, DateTimeOffset? updateStartedDate, DateTimeOffset? updateCompletedDate, EmbryxEnums.FirmwareUpdateStatus? status, short? progress)
    {
        NetworkDeviceId = networkDeviceId;
        Name = name;
        ExternalId = externalId;
        IsAvailable = isAvailable;
        LocationId = locationId;
        FirmwareInfoId = firmwareInfoId;
        Version = version;
        UpdateStartedDate = updateStartedDate;
        UpdateCompletedDate = updateCompletedDate;
        Status = status;
        Progress = progress;
    }

    public Guid NetworkDeviceId { get; }
    public string Name { get; }
    public string ExternalId { get; }
    public bool IsAvailable { get; }
    public Guid? LocationId { get; }
    public Guid? FirmwareInfoId { get; }
    public string Version { get; }
    public DateTimeOffset? UpdateStartedDate { get; }
    public DateTimeOffset? UpdateCompletedDate { get; }
    public EmbryxEnums.FirmwareUpdateStatus? Status { get; }
    public short? Progress { get; }
}
