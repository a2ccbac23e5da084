/*
 * Holds a controller's state: identity and ExternalId, network device, panel, name, settings,
 * circuits, firmware progress, registration and availability. Its public methods first check
 * whether anything would change and return early if not; otherwise they update state and raise a
 * domain event with the old and new values. Settings sit in one dictionary keyed by setting type
 * and device index. Writable device settings are not stored on update but announced as change
 * requests, while local settings and Description go through AddSetting and Rename. Firmware moves
 * from BeginFirmwareUpdate through RecordFirmwareProgress until a report of 100 sets
 * FirmwareVersion. Address, context and network-device changes are also pushed down to the
 * circuits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.Devices;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using FirmwareUpdateStatus = Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums.FirmwareUpdateStatus;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    public abstract class ControllerBase : DomainEntityBase, IRenamable
    {
        /// <summary>
        /// Keyed by setting type plus device index, so one setting type can hold separate values
        /// per index; only index 0 is exposed through Settings.
        /// </summary>
        private readonly Dictionary<(EmbryxControllerSetting, byte), ControllerSetting> _settings;
        private readonly List<CircuitBase> _circuits = new();

        
        protected ControllerBase(Guid    controllerId,
                                 string  externalId,
                                 Guid?   panelId,
                                 Guid    bonefishId,
                                 string  name,
                                 IEnumerable<ControllerSetting>? settings,
                                 IEnumerable<CircuitBase> circuits,
                                 DeviceRegistrationStatus registrationStatus,
                                 bool    isAvailable)
        {
            this.ControllerId       = controllerId;
            this.ExternalId         = externalId;
            this.PanelId            = panelId;
            this.BonefishId         = bonefishId;
            this.Name               = name;
            this.RegistrationStatus = registrationStatus;
            this.IsAvailable        = isAvailable;
            // A null settings sequence yields an empty dictionary; two entries with the same
            // setting and device index make ToDictionary throw.
            this._settings          = settings?.ToDictionary(o => (o.Setting, o.DeviceIndex)) ?? new Dictionary<(EmbryxControllerSetting, byte), ControllerSetting>();
            // Circuits must not be null, since AddRange throws on a null sequence.
            _circuits.AddRange(circuits);
        }

        public Guid ControllerId { get; }
        public Guid BonefishId { get; protected set; }
        public string ExternalId { get; protected set; }
        public string Name { get; protected set; }
        public Guid? PanelId { get; protected set; }
        public string FirmwareVersion { get; protected set; }
        public FirmwareUpdateProgress FirmwareUpdateProgress { get; protected set; }
        public DeviceRegistrationStatus RegistrationStatus { get; protected set; }
        public bool IsAvailable { get; protected set; }
        
        /// <summary>
        /// The computed members below carry both attributes, so neither Newtonsoft.Json nor
        /// System.Text.Json writes them out. Settings is rebuilt on every access from the index-0
        /// entries only, with the index dropped from the key.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public IReadOnlyDictionary<EmbryxControllerSetting, ControllerSetting> Settings => _settings.Where(setting => setting.Key.Item2 == 0).ToDictionary(setting => setting.Key.Item1, setting => setting.Value);
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public IEnumerable<CircuitBase> Circuits => _circuits.ToList().AsEnumerable();
        
        /// <summary>
        /// Each concrete controller type supplies these limits and its DeviceType.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public abstract int MaxCircuits { get; }
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public abstract int RtdsPerCircuit { get; }
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public abstract DeviceType ControllerType { get; }

        /// <summary>
        /// Defaults that subclasses may override: alarm acknowledgement is supported and alarms do
        /// not latch.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public virtual bool DeviceSupportsAlarmAcknowledgement => true;

        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public virtual bool AlarmsAreLatching => false;

        public virtual void ChangeSerialNumber(BridgeSerialNumber serialNumber)
        {
            // The serial number is read from an EmbryxId built from the current ExternalId; a
            // matching serial makes the call a no-op.
            var currentEmbryxId = new EmbryxId(ExternalId);

            if (currentEmbryxId.SerialNumber == (string)serialNumber)
                return;
            
            var newExternalId = currentEmbryxId.ChangeSerialNumber((string)serialNumber);
            this.ExternalId   = newExternalId.ExternalId;
            
            // The event carries both the old and new EmbryxId so handlers can see the whole
            // address change.
            this.RaiseEvent(new ControllerSerialNumberChangedEvent(this.ControllerId, currentEmbryxId, newExternalId));
        }

        public virtual void ChangeExternalId(string newExternalId)
        {
            // Compares the raw strings before parsing; the stored value is the ExternalId reported
            // by the new EmbryxId, not the argument itself.
            if (this.ExternalId == newExternalId)
                return;

            var oldEmbryxId = new EmbryxId(ExternalId);
            var newEmbryxId = new EmbryxId(newExternalId);
            
            this.ExternalId = newEmbryxId.ExternalId;
            
            this.RaiseEvent(new ControllerExternalIdChangedEvent(ControllerId, oldEmbryxId, newEmbryxId));
        }

        /// <summary>
        /// Records a setting value reported for a device index and raises
        /// ControllerSettingChangedEvent.
        /// </summary>
        public virtual void AddSetting(EmbryxControllerSetting settingType, string newValue, string unit, byte deviceIndex)
        {
            if (!Enum.IsDefined(typeof(EmbryxControllerSetting), settingType))
                throw new NotSupportedException($"The provided Controller Setting type is undefined: {settingType}");

            // With no stored setting, both null-conditional comparisons see null, so a missing
            // setting counts as unchanged only when newValue and unit are both null.
            this._settings.TryGetValue((settingType, deviceIndex), out var currentSetting);
            
            if (currentSetting?.CurrentValue == newValue && currentSetting?.Unit == unit)
                return;

            // Description is the controller's name, so it is handled by Rename, which raises its
            // own events, instead of being stored here.
            if (settingType == EmbryxControllerSetting.Description)
            {
                Rename(newValue);
                return;
            }

            // Only a missing key gets a new entry. For an existing key, the event carries the old
            // and new values.
            if (currentSetting == null)
            {
                _settings.Add((settingType, deviceIndex), new ControllerSetting(settingType, unit, newValue, null, 0));
            }
            
            this.RaiseEvent(new ControllerSettingChangedEvent(ControllerId,
                                                              Name,
                                                              ExternalId,
                                                              settingType, 
                                                              currentSetting?.CurrentValue,
                                                              newValue, 
                                                              unit,
                                                              deviceIndex));
        }

        /// <summary>
        /// Handles a user request to change a setting at a device index. Local settings are applied
        /// at once; device settings become a change request.
        /// </summary>
        public virtual void UpdateSetting(EmbryxControllerSetting settingType, string newValue, byte index = 0)
        {
            if (!Enum.IsDefined(typeof(EmbryxControllerSetting), settingType))
                throw new NotSupportedException($"The provided Controller Setting type is undefined: {settingType}");

            this._settings.TryGetValue((settingType, index), out var currentSetting);

            // A missing setting is replaced by a placeholder with empty value and unit, so a
            // request for the empty string is a no-op.
            if (currentSetting == null)
                currentSetting = new ControllerSetting(settingType, "", "", null, 0);
            
            // The equality check comes before CanWrite, so re-sending the current value of a
            // read-only setting returns quietly instead of throwing.
            if (currentSetting.CurrentValue == newValue)
                return;
            
            if (!settingType.CanWrite())
                throw new InvalidOperationException($"The setting {settingType} cannot be written to!");

            var metadata = settingType.EmbryxSettingMetadata();
            
            metadata.ValidateInput(newValue);

            // Settings that do not belong to the device are applied locally through AddSetting,
            // keeping the stored unit. For Description, AddSetting also ends in Rename.
            if (!metadata.IsEmbryxSetting)
            {
                this.AddSetting(settingType, newValue, currentSetting.Unit, index);
                return;
            }

            if (settingType == EmbryxControllerSetting.Description)
            {
                Rename(newValue);
                return;
            }
            
            // Device settings are not stored here; the request event carries the current value and
            // unit, and the stored value stays as it was.
            this.RaiseEvent(new ControllerSettingChangeRequestedEvent(ControllerId,
                                                                      Name,
                                                                      ExternalId,
                                                                      settingType, 
                                                                      currentSetting.CurrentValue,
                                                                      newValue, 
                                                                      currentSetting.Unit,
                                                                      index));
        }

        /// <summary>
        /// Abandons a pending request and raises a changed event with identical old and new values,
        /// followed by a reverted event with the current and requested values.
        /// </summary>
        public void RevertSetting(EmbryxControllerSetting settingType, string previousValue, byte index = 0)
        {
            if (!Enum.IsDefined(typeof(EmbryxControllerSetting), settingType))
                throw new NotSupportedException($"The provided Controller Setting type is undefined: {settingType}");

            if (!settingType.CanWrite())
                throw new InvalidOperationException($"The setting {settingType} cannot be written to!");

            this._settings.TryGetValue((settingType, index), out var currentSetting);
            
            if (currentSetting == null)
                currentSetting = new ControllerSetting(settingType, "", "", null, 0);
            
            // Nothing happens when no request is outstanding (current equals requested) or when
            // the stored value is no longer the previousValue the caller expected. A missing
            // setting becomes a placeholder with an empty current value and no requested value, so
            // it proceeds only when previousValue is empty.
            if (currentSetting.CurrentValue == currentSetting.RequestedValue)
                return;

            if (currentSetting.CurrentValue != previousValue)
                return;

            this.RaiseEvent(new ControllerSettingChangedEvent(ControllerId,
                                                              Name,
                                                              ExternalId,
                                                              settingType, 
                                                              currentSetting.CurrentValue,
                                                              currentSetting.CurrentValue, 
                                                              currentSetting.Unit,
                                                              index));
            
            this.RaiseEvent(new ControllerSettingRevertedEvent(ControllerId,
                                                               Name,
                                                               ExternalId,
                                                               settingType, 
                                                               currentSetting.CurrentValue,
                                                               currentSetting.RequestedValue, 
                                                               currentSetting.Unit,
                                                               index));
        }
        
        public virtual void BeginFirmwareUpdate(string versionNumber)
        {
            // Skipped when the controller already runs that version or any update is in progress,
            // even for another version.
            if (this.FirmwareVersion == versionNumber || (this.FirmwareUpdateProgress != null && this.FirmwareUpdateProgress.Status == FirmwareUpdateStatus.InProgress))
                return;

            var now = DateTimeOffset.UtcNow;
            
            // A new run starts at progress 0, with start and last-update times both now and no
            // completion time. FirmwareVersion stays unchanged until a report of 100.
            this.FirmwareUpdateProgress = new FirmwareUpdateProgress(versionNumber, 0, now, now, null, FirmwareUpdateStatus.InProgress, default);
            
            this.RaiseEvent(new ControllerFirmwareUpdateStartedEvent(this.ControllerId, this.ExternalId, this.Name, this.FirmwareVersion, versionNumber));
        }
        
        public virtual void RecordFirmwareProgress(string              versionNumber,
                                                   in short            newProgress,
                                                   DateTimeOffset timestamp)
        {
            // Captured before any implicit start, so the progress event reports the state before
            // this call, which may be null.
            var oldProgress = this.FirmwareUpdateProgress;
            
            if (this.FirmwareVersion == versionNumber)
                return;
            
            // An update is started automatically when none exists or the last one completed. A
            // record in any other status is continued as is.
            if (this.FirmwareUpdateProgress == null || this.FirmwareUpdateProgress.Status == FirmwareUpdateStatus.Complete)
                this.BeginFirmwareUpdate(versionNumber);

            // At 100 the run is marked Complete, with completion time taken from timestamp, and
            // FirmwareVersion becomes the target. Only FirmwareVersionChanged is raised, not a
            // progress event.
            if (newProgress == 100)
            {
                this.FirmwareUpdateProgress = new FirmwareUpdateProgress(versionNumber, newProgress, this.FirmwareUpdateProgress.UpdateStartedDate, timestamp, timestamp, FirmwareUpdateStatus.Complete, default);
                
                var oldVersion = this.FirmwareVersion;
                this.FirmwareVersion = this.FirmwareUpdateProgress.VersionNumber;
                RaiseEvent(new FirmwareVersionChanged(this.ControllerId, ExternalId, Name, oldVersion, FirmwareVersion));
            
                return;
            }
            
            // Below 100, the start date, completion date and status carry over, while version,
            // progress and last-update time come from the call. For example, 40 at time T gives
            // (version, 40, original start, T, previous completion, previous status).
            this.FirmwareUpdateProgress = new FirmwareUpdateProgress(versionNumber, newProgress, this.FirmwareUpdateProgress.UpdateStartedDate, timestamp, this.FirmwareUpdateProgress.UpdateCompletedDate, this.FirmwareUpdateProgress.Status, default);
            
            RaiseEvent(new FirmwareUpdateProgressReportedEvent(this.ControllerId, ExternalId, this.Name, oldProgress, this.FirmwareUpdateProgress));
        }

        /// <summary>
        /// Acts only while an update is in progress. It keeps version and progress, sets both
        /// last-update and completion times to now, and marks the run as failed.
        /// </summary>
        private void FailFirmwareUpdate()
        {
            if (this.FirmwareUpdateProgress.Status != FirmwareUpdateStatus.InProgress)
                return;

            var now         = DateTimeOffset.UtcNow;

            this.FirmwareUpdateProgress = new FirmwareUpdateProgress(this.FirmwareUpdateProgress.VersionNumber,  this.FirmwareUpdateProgress.Progress, this.FirmwareUpdateProgress.UpdateStartedDate, now, now, FirmwareUpdateStatus.Error_Failed, default);
            
            this.RaiseEvent(new FirmwareUpdateFailedEvent(this.ControllerId, ExternalId, this.FirmwareUpdateProgress));
        }

        public virtual void ChangePanel(Guid panelId)
        {
            // Moving from no panel to any panel always raises the event; only the same panel id is
            // a no-op.
            if (this.PanelId.HasValue && this.PanelId.Value == panelId)
                return;

            var oldPanelId = this.PanelId;

            this.PanelId = panelId;
            
            this.RaiseEvent(new ControllerPanelChangedEvent(this.ControllerId, oldPanelId, this.PanelId));
        }
        
        public virtual void RemoveFromPanel()
        {
            if (!this.PanelId.HasValue)
                return;

            var oldPanelId = this.PanelId.Value;

            this.PanelId = null;
            
            // The event carries the old panel id and a null new panel id.
            this.RaiseEvent(new ControllerPanelChangedEvent(this.ControllerId, oldPanelId, this.PanelId));
        }

        public virtual void ChangeRegistrationStatus(DeviceRegistrationStatus newValue, DateTimeOffset? transactionDate = null)
        {
            if (this.RegistrationStatus == newValue)
                return;

            var oldValue = this.RegistrationStatus;
            this.RegistrationStatus = newValue;
            
            // Without a transactionDate, the event is stamped with the local current time
            // (DateTimeOffset.Now).
            this.RaiseEvent(new ControllerRegistrationStatusChangedEvent(this.ControllerId, ExternalId, oldValue, newValue, transactionDate ?? DateTimeOffset.Now));
        }
        
        public virtual void Rename(string newName)
        {
            // Reads Description from Settings, so only the device-index-0 entry counts.
            this.Settings.TryGetValue(EmbryxControllerSetting.Description, out var currentSetting);

            // Skipped only when both Name and the Description value already equal newName; with no
            // Description setting, even an unchanged name raises both events.
            if (this.Name == newName && currentSetting?.CurrentValue == newName)
                return;

            var oldName = Name;
            
            Name = newName;
            
            RaiseEvent(new ControllerNameChangedEvent(this.ControllerId, oldName, newName));
            
            // The rename is also announced as a Description setting change at index 0 with an
            // empty unit, using the old name as the previous value.
            RaiseEvent(new ControllerSettingChangedEvent(this.ControllerId,
                                                         Name,
                                                         this.ExternalId,
                                                         EmbryxControllerSetting.Description,
                                                         oldName,
                                                         newName,
                                                         string.Empty,
                                                         0));
        }

        public void ChangeNetworkDevice(Guid bonefishDeviceId, string bridgeSerialNumber)
        {
            // The serial change runs first and is a no-op by itself when unchanged. Circuits are
            // only updated when the network device id also changes, so a serial-only change
            // reaches the controller but not its circuits.
            this.ChangeSerialNumber((BridgeSerialNumber)bridgeSerialNumber);
            
            if (this.BonefishId == bonefishDeviceId)
                return;

            var oldBonefishId = this.BonefishId;
            
            this.BonefishId = bonefishDeviceId;
            
            this.RaiseEvent(new ControllerBonefishChangedEvent(this.ControllerId, oldBonefishId, bonefishDeviceId));

            foreach (var circuit in this.Circuits)
            {
                circuit.ChangeSerialNumber((BridgeSerialNumber)bridgeSerialNumber);
            }
        }
        
        public void ChangeAvailability(bool newStatus, DateTimeOffset transactionDate)
        {
            if (newStatus == IsAvailable)
                return;

            IsAvailable = newStatus;
            
            // The old availability is sent as !newStatus, which is correct because the early
            // return guarantees the value flipped.
            RaiseEvent(new DeviceAvailabilityChangedEvent(ControllerId, 
                                                          ExternalId, 
                                                          !newStatus, 
                                                          IsAvailable, 
                                                          transactionDate));
        }
        public void ChangeDeviceAddress(EmbryxId newDeviceAddress)
        {

            // The comparison ignores case, so an address that differs only in letter case changes
            // nothing.
            if (ExternalId.Equals(newDeviceAddress.ExternalId, StringComparison.InvariantCultureIgnoreCase))
                return;

            var oldExternalId = ExternalId;
            this.ExternalId = newDeviceAddress.ExternalId;
            
            foreach (var circuit in Circuits)
            {
                // Each circuit keeps its channel: the two characters at zero-based positions 14
                // and 15 of its ExternalId are applied to the new device address. A circuit
                // ExternalId shorter than 16 characters makes Substring throw.
                var newCircuitAddress = newDeviceAddress.ChangeCircuitChannel(circuit.ExternalId.Substring(14,2));
                circuit.ChangeDeviceAddress(newCircuitAddress.ExternalId);
            }

            // The event carries this controller's type alongside the device type of the new
            // address.
            RaiseEvent(new ControllerDeviceAddressChangedEvent(ControllerId, ControllerType, newDeviceAddress.DeviceType, oldExternalId, ExternalId));
        }

        public virtual void ChangeDeviceContext(string newDeviceContext)
        {
            var currentEmbryxId = new EmbryxId(this.ExternalId);

            // Unlike ChangeDeviceAddress, this uses case-sensitive string Equals.
            if (currentEmbryxId.ContextId.Equals(newDeviceContext))
                return;

            var oldId = new EmbryxId(this.ExternalId);
            
            var newEmbryxId = currentEmbryxId.ChangeContext(newDeviceContext);
            this.ExternalId = newEmbryxId.ExternalId;

            // Circuits get the raw context string and apply it to their own addresses; the
            // controller event is raised after all circuits are updated.
            foreach (var circuit in this.Circuits)
            {
                circuit.ChangeDeviceContext(newDeviceContext);
            }

            this.RaiseEvent(new ControllerDeviceAddressChangedEvent(this.ControllerId, this.ControllerType, newEmbryxId.DeviceType, oldId.ExternalId, this.ExternalId));
        }
    }
}
