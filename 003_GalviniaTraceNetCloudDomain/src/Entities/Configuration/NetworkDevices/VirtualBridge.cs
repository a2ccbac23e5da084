/*
 * Models a virtual bridge network device, whose reported type is the class name. Its creation and
 * renames are announced as domain events. CreateNew starts the device at firmware version 0.0.0
 * with a completed progress record, marked available and with an empty settings list. Rename does
 * nothing when the name is unchanged. Otherwise it stores the new name and raises a
 * bridge-specific rename event, then a generic setting-changed event for the Name setting.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Locations;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;

public class VirtualBridge : NetworkDeviceBase
{
    public VirtualBridge(Guid deviceId, string name, string externalId, string firmwareVersion, FirmwareUpdateProgress firmwareUpdateProgress, bool isAvailable, Guid? locationId, IEnumerable<NetworkDeviceSetting> settings, ILogHelper logHelper = null)
        : base(deviceId, name, externalId, firmwareVersion, firmwareUpdateProgress, isAvailable, locationId, settings, logHelper)
    {
    }

    /// <summary>
    /// nameof yields "VirtualBridge", so the reported type follows the class name.
    /// </summary>
    public override string DeviceType => nameof(VirtualBridge);

    public static string VirtualBridgePrefix => "7f";

    public override void Rename(string newName)
    {
        // An unchanged name returns before any event is raised.
        if (Name == newName)
        {
            return;
        }

        var oldName = Name;
        Name = newName;
        RaiseEvent(new VirtualBridgeRenamedEvent(DeviceId, ExternalId, oldName, newName));
        // Name was already assigned above, so networkDeviceName and newValue both carry the new
        // name.
        RaiseEvent(new NetworkDeviceSettingChangedEvent(DeviceId, networkDeviceName: Name, deviceType: DeviceType, externalId: ExternalId, settingType: EmbryxNetworkDeviceSetting.Name, oldValue: oldName, newValue: newName, unit: string.Empty, deviceIndex: 0));
    }

    public static NetworkDeviceBase CreateNew(Guid id, string name, string externalId, Guid? locationId)
    {
        var firmware = new FirmwareUpdateProgress("0.0.0", 100, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, FirmwareUpdateStatus.Complete, null);
        // Unlike the gateway factory, no default settings are accepted; the device starts with an
        // empty list.
        var device = new VirtualBridge(id, name, externalId, "0.0.0", firmware, true, locationId, new List<NetworkDeviceSetting>());

        device.RaiseEvent(new VirtualBridgeCreatedEvent(device));
        return device;
    }
}
