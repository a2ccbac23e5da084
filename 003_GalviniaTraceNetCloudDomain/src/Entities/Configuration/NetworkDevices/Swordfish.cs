/*
 * Models a gateway network device and turns firmware-update and rename requests into domain
 * events. New devices start at version 0.0.0 with a finished firmware-progress record and are
 * marked available. A firmware update needs a GatewayId setting and throws without one. It is
 * skipped when no stream is given or an update is already in progress. Otherwise progress is
 * recorded at 0 and two events follow, both carrying the gateway id's current value. A rename
 * raises a gateway-specific event and a generic setting-changed event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;

public class Swordfish : NetworkDeviceBase
{
    public override string DeviceType => "Gateway";

    public Swordfish(Guid deviceId, string name, string externalId, string firmwareVersion, FirmwareUpdateProgress firmwareUpdateProgress, bool isAvailable, Guid? locationId, IEnumerable<NetworkDeviceSetting> settings = null, ILogHelper logHelper = null) : base(deviceId, name, externalId, firmwareVersion, firmwareUpdateProgress, isAvailable, locationId, settings, logHelper)
    {
    }

    /// <summary>
    /// Returned as the base type so callers can treat it like any other network device.
    /// </summary>
    public static NetworkDeviceBase CreateNew(Guid id, string name, string externalId, Guid? locationId, IEnumerable<NetworkDeviceSetting> defaultSettings)
    {
        // The starting progress record says version 0.0.0 at 100 with status Complete, so a new
        // device is not seen as mid-update.
        var firmware = new FirmwareUpdateProgress("0.0.0", 100, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, FirmwareUpdateStatus.Complete, null);
        var device = new Swordfish(id, name, externalId, "0.0.0", firmware, true, locationId, defaultSettings);

        device.RaiseEvent(new SwordfishCreatedEvent(device));
        return device;
    }

    public virtual void BeginFirmwareUpdate(string versionNumber, MemoryStream firmwareStream, string fileName)
    {
        // This check runs before the stream check, so a missing GatewayId throws even when no
        // stream is supplied.
        if (Settings.ContainsKey(EmbryxNetworkDeviceSetting.GatewayId) == false)
        {
            throw new TraceNetCloudException("Cannot deploy Firmware Update without a Gateway ID setting");
        }

        if (firmwareStream is null)
        {
            return;
        }

        var inProgressStates = new List<FirmwareUpdateStatus>()
        {
            FirmwareUpdateStatus.InProgress, FirmwareUpdateStatus.InProgress
        };

        // A null progress record counts as not in progress; a status of InProgress makes the call
        // return quietly without recording or raising anything.
        if (FirmwareUpdateProgress != null && inProgressStates.Contains(FirmwareUpdateProgress.Status))
        {
            return;
        }
        // The setting's CurrentValue identifies the gateway in both events below.
        var setting = Settings[EmbryxNetworkDeviceSetting.GatewayId];

        // Progress is recorded before the events are raised, so a repeated call is then stopped by
        // the in-progress check above.
        RecordFirmwareUpdateProgress(versionNumber, 0, FirmwareUpdateStatus.InProgress, DateTimeOffset.UtcNow);

        RaiseEvent(new SwordfishFirmwareUpdateStartedEvent(DeviceId, setting.CurrentValue, Name, FirmwareVersion, versionNumber, firmwareStream, fileName));

        // The reported progress has version versionNumber, a value of 0, both start timestamps set
        // to now, the third timestamp null and status InProgress.
        RaiseEvent(new FirmwareUpdateProgressReportedEvent(DeviceId, setting.CurrentValue, Name, null, new FirmwareUpdateProgress(versionNumber, 0, DateTime.UtcNow, DateTime.UtcNow, null, FirmwareUpdateStatus.InProgress, null)));
    }

    public override void Rename(string newName)
    {
        if (Name == newName)
        {
            return;
        }
        var oldName = Name;
        Name = newName;
        RaiseEvent(new SwordfishRenamedEvent(DeviceId, ExternalId, oldName, newName));
        // By this point Name already holds newName; the generic event uses the Name setting type
        // with an empty unit and device index 0.
        RaiseEvent(new NetworkDeviceSettingChangedEvent(DeviceId, Name, DeviceType, ExternalId, EmbryxNetworkDeviceSetting.Name, oldName, newName, string.Empty, 0));
    }
}
