/*
 * Abstract base for a network device entity that holds identity, firmware state, availability,
 * location and settings, and reports its changes as domain events through RaiseEvent. Firmware
 * reports enter through RecordFirmwareUpdateProgress, which sends Complete and InProgress statuses
 * to separate steps. Both steps may first call InitializeFirmwareUpdate to open a Pending record,
 * and a completion ends in ChangeFirmwareVersion. Settings arrive once through the constructor and
 * are held twice: one entry per type in _settings and every device index in _indexedSettings.
 * After construction, only SetFirmwareVersion and SetFirmwareDate write into _settings;
 * UpdateSetting and RevertSetting only raise events.
 */
using Newtonsoft.Json;
using System.Text.Json;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using FirmwareUpdateStatus = Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums.FirmwareUpdateStatus;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices
{
  public abstract class NetworkDeviceBase : DomainEntityBase, IRenamable, IHaveIndexedSettings<EmbryxNetworkDeviceSetting>
  {
    /// <summary>
    /// Optional; every use below is null-conditional, so without a logger the trace calls are
    /// skipped.
    /// </summary>
    private readonly ILogHelper? _logHelper = null;
    private readonly Dictionary<EmbryxNetworkDeviceSetting, NetworkDeviceSetting> _settings;
    /// <summary>
    /// Null when the constructor receives null settings, whereas _settings then falls back to an
    /// empty dictionary.
    /// </summary>
    private readonly Dictionary<EmbryxNetworkDeviceSetting, IReadOnlyDictionary<byte, SettingBase<EmbryxNetworkDeviceSetting>>>? _indexedSettings;

    public abstract string DeviceType { get; }

    public abstract void Rename(string newName);

    protected NetworkDeviceBase(
      Guid deviceId,
      string name,
      string externalId,
      string firmwareVersion,
      FirmwareUpdateProgress firmwareUpdateProgress,
      bool isAvailable,
      Guid? locationId,
      IEnumerable<NetworkDeviceSetting>? settings,
      ILogHelper? logHelper = null)
    {
      DeviceId = deviceId;
      Name = name;
      ExternalId = externalId;
      FirmwareVersion = firmwareVersion;
      FirmwareUpdateProgress = firmwareUpdateProgress;
      IsAvailable = isAvailable;
      // Only one setting per type is kept here, the one with the lowest device index; all indexes
      // are kept in _indexedSettings.
      _settings = settings?.GroupBy(o => o.Setting).ToDictionary(g => g.Key, g => g.OrderBy(o => o.DeviceIndex).First()) ?? new Dictionary<EmbryxNetworkDeviceSetting, NetworkDeviceSetting>();
      // Each type's entries are keyed by DeviceIndex, so two settings with the same type and index
      // make ToDictionary throw ArgumentException during construction.
      _indexedSettings = settings?.GroupBy(o => o.Setting).ToDictionary(o => o.Key, o => (IReadOnlyDictionary<byte, SettingBase<EmbryxNetworkDeviceSetting>>)o.ToDictionary(a => a.DeviceIndex, v => (SettingBase<EmbryxNetworkDeviceSetting>)v));
      LocationId = locationId;
      _logHelper = logHelper;
    }

    public Guid DeviceId { get; }

    public string Name { get; protected set; }

    public string ExternalId { get; protected set; }

    public string FirmwareVersion { get; protected set; }

    public FirmwareUpdateProgress? FirmwareUpdateProgress { get; protected set; }

    public bool IsAvailable { get; protected set; }

    public Guid? LocationId { get; protected set; }

    [JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public IReadOnlyDictionary<EmbryxNetworkDeviceSetting, NetworkDeviceSetting> Settings => _settings;

    public IReadOnlyDictionary<EmbryxNetworkDeviceSetting, IReadOnlyDictionary<byte, SettingBase<EmbryxNetworkDeviceSetting>>>? IndexedSettings => _indexedSettings;

    /// <summary>
    /// Hides the base member with new. A null key throws TraceNetCloudException before any event is
    /// raised; any non-null key passes, because only the null check is made.
    /// </summary>
    public new void RaiseDomainEvent<TDomainEvent>(SecretKey key, TDomainEvent domainEvent) where TDomainEvent : Core.Domain.Events.IDomainEvent
    {
      if (key is null)
        throw new TraceNetCloudException("Unauthorized access");

      base.RaiseEvent<TDomainEvent>(domainEvent);
    }

    /// <summary>
    /// Opens a Pending record at 0 progress for versionNumber and raises
    /// FirmwareUpdateStartedEvent, unless the version is already installed or already being
    /// tracked.
    /// </summary>
    private void InitializeFirmwareUpdate(string versionNumber, DateTimeOffset eventTimestamp)
    {
      this._logHelper?.LogTrace(eventTimestamp);
      this._logHelper?.LogTrace(versionNumber);
      // Skips when the device already runs this version, or when the same version is tracked and
      // has not failed. A record for that version with Error_Failed status is therefore replaced
      // by a fresh one.
      if (this.FirmwareVersion == versionNumber || this.FirmwareUpdateProgress is not null && this.FirmwareUpdateProgress.VersionNumber == versionNumber && this.FirmwareUpdateProgress.Status != FirmwareUpdateStatus.Error_Failed)
        return;
      // The start date is the event time and the second timestamp is 100 ms earlier, so the new
      // record is dated strictly before eventTimestamp.
      this.FirmwareUpdateProgress = new FirmwareUpdateProgress(versionNumber, 0, eventTimestamp, eventTimestamp.AddMilliseconds(-100.0), new DateTimeOffset?(), FirmwareUpdateStatus.Pending, new Guid?());
      this._logHelper?.LogTrace(this.FirmwareUpdateProgress);
      this.RaiseEvent<FirmwareUpdateStartedEvent>(new FirmwareUpdateStartedEvent(this.DeviceId, this.ExternalId, this.Name, this.FirmwareVersion, this.FirmwareUpdateProgress));
    }

    /// <summary>
    /// Entry point for a firmware report: completion and in-progress reports go to their own
    /// steps; any other status (such as Started) is stored as reported.
    /// </summary>
    public void RecordFirmwareUpdateProgress(string versionNumber, in short newProgress, FirmwareUpdateStatus newStatus, DateTimeOffset eventTimestamp)
    {
      // The else branch overwrites the record with start and update both set to eventTimestamp,
      // without raising an event or comparing against the stored record.
      if (newStatus == FirmwareUpdateStatus.Complete)
        this.CompleteFirmwareUpdate(versionNumber, newProgress, newStatus, eventTimestamp);
      else if (newStatus == FirmwareUpdateStatus.InProgress)
        this.DoRecordFirmwareUpdateProgress(versionNumber, newProgress, newStatus, eventTimestamp);
      else
        this.FirmwareUpdateProgress = new FirmwareUpdateProgress(versionNumber, newProgress, eventTimestamp, eventTimestamp, new DateTimeOffset?(), newStatus, new Guid?());
    }

    /// <summary>
    /// Applies an InProgress report. Reports for another version, reports not newer than the stored
    /// update date, and reports on a completed record are dropped.
    /// </summary>
    private void DoRecordFirmwareUpdateProgress(
      string versionNumber,
      in short newProgress,
      FirmwareUpdateStatus newStatus,
      DateTimeOffset eventTimestamp)
    {
      this._logHelper?.LogTrace(newStatus);
      if (newStatus != FirmwareUpdateStatus.InProgress)
        return;
      this._logHelper?.LogTrace(this.FirmwareUpdateProgress);
      if (this.FirmwareUpdateProgress is not null)
      {
        this._logHelper?.LogTrace(null);
        if (this.FirmwareUpdateProgress.VersionNumber != versionNumber)
          return;
        this._logHelper?.LogTrace(null);
        // Equal timestamps count as stale, so a repeated report for the same moment is ignored.
        if (this.FirmwareUpdateProgress.UpdateDate >= eventTimestamp)
          return;
        this._logHelper?.LogTrace(null);
        if (FirmwareUpdateStatus.Complete == this.FirmwareUpdateProgress.Status)
          return;
      }
      this._logHelper?.LogTrace(null);
      // Example: with no record, FirmwareVersion "1.0" and a 40% report for "1.1" at T, this
      // creates Pending 0% started at T. The code below then replaces it with InProgress 40%
      // started at T, and raises both the started and progress events.
      this.InitializeFirmwareUpdate(versionNumber, eventTimestamp);
      this._logHelper?.LogTrace(this.FirmwareUpdateProgress);
      var previous = FirmwareUpdateProgress;
      // This happens when there was no record and the device already runs versionNumber, because
      // InitializeFirmwareUpdate then returns without creating one.
      if (previous is null)
        return;
      this._logHelper?.LogTrace(null);
      // The start date is carried over from the existing or just-created record, so progress
      // reports never move it.
      this.FirmwareUpdateProgress = new FirmwareUpdateProgress(versionNumber, newProgress, previous.UpdateStartedDate, eventTimestamp, new DateTimeOffset?(), newStatus, new Guid?());
      this._logHelper?.LogTrace(this.FirmwareUpdateProgress);
      this._logHelper?.LogTrace(null);
      this.RaiseEvent<FirmwareUpdateProgressReportedEvent>(new FirmwareUpdateProgressReportedEvent(this.DeviceId, this.ExternalId, this.Name, previous, this.FirmwareUpdateProgress));
    }

    private void CompleteFirmwareUpdate(
      string versionNumber,
      in short newProgress,
      FirmwareUpdateStatus newStatus,
      DateTimeOffset eventTimestamp)
    {
      this._logHelper?.LogTrace(null);
      // A completion is accepted only for a tracked, not yet completed record of the same version,
      // compared ordinally. A completion with no prior record is ignored.
      if (newStatus != FirmwareUpdateStatus.Complete || this.FirmwareUpdateProgress == null || this.FirmwareUpdateProgress.Status == FirmwareUpdateStatus.Complete || !string.Equals(this.FirmwareUpdateProgress.VersionNumber, versionNumber))
        return;
      this._logHelper?.LogTrace(versionNumber);
      // This replaces the record only when it had failed, which restarts the start date at
      // eventTimestamp. previous is never null here, because the record was non-null and
      // InitializeFirmwareUpdate only replaces it.
      this.InitializeFirmwareUpdate(versionNumber, eventTimestamp);
      this._logHelper?.LogTrace(this.FirmwareUpdateProgress);
      var previous = this.FirmwareUpdateProgress;
      this._logHelper?.LogTrace(null);
      // The completion date and update date both take eventTimestamp.
      this.FirmwareUpdateProgress = new FirmwareUpdateProgress(versionNumber, newProgress, previous.UpdateStartedDate, eventTimestamp, eventTimestamp, newStatus, new Guid?());
      this._logHelper?.LogTrace(this.FirmwareUpdateProgress);
      this._logHelper?.LogTrace(this.DeviceId);
      this.RaiseEvent<DeviceFirmwareUpdateCompletedEvent>(new DeviceFirmwareUpdateCompletedEvent(this.DeviceId, this.ExternalId, this.FirmwareUpdateProgress));
      this._logHelper?.LogTrace(versionNumber);
      // Runs after the completed event, so FirmwareVersionChanged follows it, and only when the
      // installed version actually differs.
      this.ChangeFirmwareVersion(versionNumber);
    }

    /// <summary>
    /// Forces the record to Complete at 100% with the given completion date. The record is stamped
    /// with the current FirmwareVersion, not the version stored in the record.
    /// </summary>
    public void UpdateFirmwareCompletionDate(DateTimeOffset completionDate)
    {
      if (this.FirmwareUpdateProgress == null)
        return;
      var updateCompletedDate = this.FirmwareUpdateProgress.UpdateCompletedDate;
      // Returns only when a completion date exists and equals completionDate; a missing date
      // always leads to a rewrite.
      if ((updateCompletedDate.HasValue ? (updateCompletedDate.GetValueOrDefault() == completionDate ? 1 : 0) : 0) != 0)
        return;
      DateTimeOffset updateStartedDate = this.FirmwareUpdateProgress.UpdateStartedDate;
      // The original start date fills both the start and update positions.
      this.FirmwareUpdateProgress = new FirmwareUpdateProgress(this.FirmwareVersion, 100, updateStartedDate, updateStartedDate, new DateTimeOffset?(completionDate), FirmwareUpdateStatus.Complete, new Guid?());
      this.RaiseEvent<FirmwareUpdateCompletionDateChangedEvent>(new FirmwareUpdateCompletionDateChangedEvent(this.DeviceId, this.ExternalId, this.FirmwareUpdateProgress, completionDate));
    }

    public void ChangeFirmwareVersion(string versionNumber)
    {
      this._logHelper?.LogTrace(versionNumber);
      // Uses ordinal string equality; an unchanged version raises nothing.
      if (this.FirmwareVersion == versionNumber)
        return;
      this._logHelper?.LogTrace(this.FirmwareVersion);
      var eventFirmwareVersion = this.FirmwareVersion;
      this.FirmwareVersion = versionNumber;
      this._logHelper?.LogTrace(eventFirmwareVersion);
      this.RaiseEvent<FirmwareVersionChanged>(new FirmwareVersionChanged(this.DeviceId, this.ExternalId, this.Name, eventFirmwareVersion, this.FirmwareVersion));
    }

    public void ChangeAvailability(bool newStatus)
    {
      // Only real transitions raise NetworkDeviceAvailabilityChangedEvent, which carries the old
      // and new values.
      if (newStatus == this.IsAvailable)
        return;
      var isAvailable = this.IsAvailable;
      this.IsAvailable = newStatus;
      this.RaiseEvent<NetworkDeviceAvailabilityChangedEvent>(new NetworkDeviceAvailabilityChangedEvent(this.DeviceId, this.ExternalId, isAvailable, newStatus));
    }

    /// <summary>
    /// Requests or applies a setting change purely through events; neither settings dictionary is
    /// modified. Validation happens in this order: defined enum value, then writability, then an
    /// unchanged value, then the Name shortcut, then ValidateInput.
    /// </summary>
    public virtual void UpdateSetting(EmbryxNetworkDeviceSetting settingType, string? newValue, byte index = 0)
    {
      if (!Enum.IsDefined(typeof(EmbryxNetworkDeviceSetting), settingType))
        throw new NotSupportedException($"The provided Network Device Setting type is undefined: {settingType}");

      if (!settingType.CanWrite())
        throw new InvalidOperationException($"The setting {settingType} cannot be written to!");

      // The comparison uses the lowest-index entry whatever index is passed. An absent setting
      // compares as null, so a null newValue then returns without an event.
      _settings.TryGetValue(settingType, out var setting);
      if (setting?.CurrentValue == newValue)
        return;

      // Name changes go to the subclass Rename and skip ValidateInput and all setting events.
      if (EmbryxNetworkDeviceSetting.Name == settingType)
      {
        this.Rename(newValue);
        return;
      }

      settingType.EmbryxSettingMetadata().ValidateInput(newValue);

      // Embryx settings raise a change request routed by the exact DeviceType string: "Bridge",
      // "Gateway", or any other value. Other settings raise NetworkDeviceSettingChangedEvent
      // directly.
      if (settingType.IsEmbryxSetting())
      {
        switch (DeviceType)
        {
          case "Bridge":
            this.RaiseEvent<BridgeSettingChangeRequestedEvent>(
              new BridgeSettingChangeRequestedEvent(
                DeviceId, Name, DeviceType, ExternalId, settingType, setting?.CurrentValue, newValue, setting?.Unit ?? string.Empty, index));
            break;
          case "Gateway":
            this.RaiseEvent<GatewaySettingChangeRequestedEvent>(
              new GatewaySettingChangeRequestedEvent(
                DeviceId, Name, DeviceType, ExternalId, settingType, setting?.CurrentValue, newValue, setting?.Unit ?? string.Empty, index));
            break;
          default:
            this.RaiseEvent<NetworkDeviceSettingChangeRequestedEvent>(
              new NetworkDeviceSettingChangeRequestedEvent(
                DeviceId, Name, DeviceType, ExternalId, settingType, setting?.CurrentValue, newValue, setting?.Unit ?? string.Empty, index));
            break;
        }
        return;
      }

      // This handles direct updates
      this.RaiseEvent<NetworkDeviceSettingChangedEvent>(
        new NetworkDeviceSettingChangedEvent(
          DeviceId, Name, DeviceType, ExternalId, settingType, setting?.CurrentValue, newValue, setting?.Unit ?? string.Empty, index));
    }

    /// <summary>
    /// Events are raised only while the stored setting has a pending request (current differs from
    /// requested) and its current value equals previousValue. No stored state changes.
    /// </summary>
    public void RevertSetting(EmbryxNetworkDeviceSetting settingType, string previousValue, byte index = 0)
    {
      if (!Enum.IsDefined(typeof(EmbryxNetworkDeviceSetting), settingType))
        throw new NotSupportedException($"The provided Network Device Setting type is undefined: {settingType}");
      if (!settingType.CanWrite())
        throw new InvalidOperationException($"The setting {settingType} cannot be written to!");

      // A missing setting is replaced by a placeholder so the comparisons below can run without
      // null checks.
      if (!_settings.TryGetValue(settingType, out var setting))
        setting = new NetworkDeviceSetting(settingType, "", "", null);

      // if bridge has a requested setting 
      if (setting.CurrentValue != setting.RequestedValue)
      {
        if (setting.CurrentValue == previousValue)
        {
          // Reports the current value as both old and new, followed by
          // NetworkDeviceSettingRevertedEvent from current to requested.
          this.RaiseEvent<NetworkDeviceSettingChangedEvent>(
            new NetworkDeviceSettingChangedEvent(
              DeviceId,
              Name,
              DeviceType,
              ExternalId,
              settingType,
              setting.CurrentValue,
              setting.CurrentValue,
              setting.Unit,
              index));

          this.RaiseEvent<NetworkDeviceSettingRevertedEvent>(
            new NetworkDeviceSettingRevertedEvent(
              DeviceId,
              Name,
              ExternalId,
              settingType,
              setting.CurrentValue,
              setting.RequestedValue,
              setting.Unit,
              index));
        }
      }
    }

    public virtual void Relocate(Guid? newLocationId)
    {
      // Captured before the comparison so the event carries the old location. Two null locations
      // count as equal and raise nothing.
      var previousLocation = LocationId;
      if (LocationId == newLocationId)
        return;
      LocationId = newLocationId;

      this.RaiseEvent<NetworkDeviceRelocatedEvent>(
        new NetworkDeviceRelocatedEvent(
          DeviceId,
          ExternalId,
          Name,
          previousLocation,
          newLocationId));
    }

    /// <summary>
    /// Stores the firmware version, converted from hex to its semantic version number,
    /// as a device setting and as a property of this device.
    /// </summary>
    /// <param name="newFirmwareVersion"></param>
    public void SetFirmwareVersion(string newFirmwareVersion)
    {
      _settings.TryGetValue(EmbryxNetworkDeviceSetting.FirmwareVersion, out var firmwareVersionSetting);
      var prevHexFirmwareVersion = this.FirmwareVersion;
      var previousVersionNumber = firmwareVersionSetting?.CurrentValue;
      // The hex input is converted first. Both checks below compare against the converted value,
      // not against the raw hex string.
      var newVersionNumber = newFirmwareVersion.HexToDecimalSemanticVersion();
      
      // The setting check and the property check run independently. If the setting already holds
      // the new version while the property differs, only the property is updated and only
      // NetworkDeviceFirmwareVersionChangedEvent is raised.
      if (previousVersionNumber != newVersionNumber)
      {
        // The new entry uses the same converted version for both of its value arguments.
        // _indexedSettings is not updated.
        if (firmwareVersionSetting is null)
          this._settings.Add(EmbryxNetworkDeviceSetting.FirmwareVersion,
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.FirmwareVersion,
              string.Empty,
              newVersionNumber,
              newVersionNumber));
        else
          this._settings[EmbryxNetworkDeviceSetting.FirmwareVersion] =
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.FirmwareVersion, string.Empty, newVersionNumber,
              newVersionNumber);

        this.RaiseEvent<NetworkDeviceSettingChangedEvent>(
          new NetworkDeviceSettingChangedEvent(DeviceId, 
            Name, 
            DeviceType, 
            ExternalId, 
            EmbryxNetworkDeviceSetting.FirmwareVersion,
            previousVersionNumber,
            newVersionNumber,
            string.Empty,
            0));
      }

      if (prevHexFirmwareVersion != newVersionNumber)
      {
        this.FirmwareVersion = newVersionNumber;
        // The previous version reported here comes from the stored setting, and is null if there
        // was none, not from the FirmwareVersion property.
        this.RaiseEvent<NetworkDeviceFirmwareVersionChangedEvent>(
          new NetworkDeviceFirmwareVersionChangedEvent(DeviceId, DeviceType, previousVersionNumber, newVersionNumber));
      }
    }

    /// <summary>
    /// Stores the firmware version date as a device setting of this device entity.
    /// </summary>
    /// <param name="newFirmwareDate"></param>
    public void SetFirmwareDate(DateTimeOffset newFirmwareDate)
    {
      _settings.TryGetValue(EmbryxNetworkDeviceSetting.FirmwareDate, out var firmwareDateSetting);
      var prevSetting = firmwareDateSetting?.CurrentValue;
      // DateTimeOffset.ToString() formats with the current culture. The check below is textual, so
      // the same instant written with another offset counts as a change.
      var newSetting = newFirmwareDate.ToString();

      if (prevSetting != newSetting)
      {
        if (firmwareDateSetting is null)
          this._settings.Add(EmbryxNetworkDeviceSetting.FirmwareDate,
            new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.FirmwareDate, string.Empty, newSetting, newSetting));
        else
          this._settings[EmbryxNetworkDeviceSetting.FirmwareDate] = new NetworkDeviceSetting(EmbryxNetworkDeviceSetting.FirmwareDate, string.Empty, newSetting, newSetting);

        this.RaiseEvent<NetworkDeviceSettingChangedEvent>(
          new NetworkDeviceSettingChangedEvent(DeviceId, 
            Name, 
            DeviceType,
            ExternalId,
            EmbryxNetworkDeviceSetting.FirmwareDate, 
            prevSetting,
            newSetting,
            string.Empty,
            0));
        
        // Carries the previous value as its stored string and the new value as the DateTimeOffset
        // itself.
        this.RaiseEvent<NetworkDeviceFirmwareDateChangedEvent>(
          new NetworkDeviceFirmwareDateChangedEvent(DeviceId, DeviceType, prevSetting, newFirmwareDate));
      }
    }
  }
}
