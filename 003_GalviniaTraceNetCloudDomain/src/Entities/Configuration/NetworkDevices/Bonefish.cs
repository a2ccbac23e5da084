/*
 * A bridge network device entity that records each change as a domain event through the base
 * class's RaiseEvent. CreateNew builds a device at firmware "0.0.0", marked available, and raises
 * a created event. ChangeSerialNumber rebuilds the external id through EmbryxId. Rename raises
 * both a bridge-specific rename event and a generic setting-changed event.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;

public class Bonefish : NetworkDeviceBase
{
    public override string DeviceType => "Bridge";

    public Bonefish(
      Guid deviceId,
      string name,
      string externalId,
      string firmwareVersion,
      FirmwareUpdateProgress firmwareUpdateProgress,
      bool isAvailable,
      Guid? locationId,
      IEnumerable<NetworkDeviceSetting>? settings = null,
      ILogHelper? logHelper = null
      )
    : base(deviceId, name, externalId, firmwareVersion, firmwareUpdateProgress, isAvailable, locationId, settings, logHelper) { }

    public static NetworkDeviceBase CreateNew(Guid id, string name, string externalId, Guid? locationId)
    {
        // The starting progress has version "0.0.0", progress 100 and status Complete, with all
        // three timestamps set to the same UTC moment, so it matches the firmware version passed
        // to the constructor on the next line.
        var progress = new FirmwareUpdateProgress("0.0.0", 100, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow, FirmwareUpdateStatus.Complete);
        var bf = new Bonefish(id, name, externalId, "0.0.0", progress, true, locationId);
        bf.RaiseEvent(new BonefishCreatedEvent(bf));
        return bf;
    }

    public void ChangeSerialNumber(BridgeSerialNumber serialNumber)
    {
        EmbryxId oldId = new EmbryxId(this.ExternalId);
        // If the serial number is unchanged, the method returns before the external id is touched,
        // so no event is raised.
        if (oldId.SerialNumber == serialNumber) return;
        EmbryxId embryxId = oldId.ChangeSerialNumber(serialNumber);
        this.ExternalId = embryxId.ExternalId;

        // The old EmbryxId is kept so that the event can report both the previous id and the new
        // one.
        RaiseEvent(new BonefishSerialNumberChangedEvent(this.DeviceId, oldId, embryxId));
    }

    public override void Rename(string newName)
    {
        if (Name == newName) return;

        string oldName = Name;
        Name = newName;
        RaiseEvent(new BonefishRenamedEvent(this.DeviceId, ExternalId, oldName, newName));
        // The same rename is reported again as a change to the Name setting, with an empty unit
        // and 0 passed as the last two values.
        RaiseEvent(new NetworkDeviceSettingChangedEvent(DeviceId, Name, DeviceType, ExternalId, Dalrevik.Enumerations.Settings.EmbryxNetworkDeviceSetting.Name, oldName, newName, string.Empty, 0));
    }
}
