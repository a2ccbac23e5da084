/*
 * Shows and edits the settings of one selected network node, keeping pending changes from the
 * parameter dictionaries laid over freshly loaded data. Each time parameters are set, LoadData
 * fetches NodeSettings from NetworkManagementService, or uses an empty one for new items. It then
 * adds firmware or configuration upload controls based on node type and rebuilds NewSettings from
 * the global settings plus any pending UpdatedSettings entry. Edits are not stored here but handed
 * out through the Action parameters (UpdateSetting, RenameCircuit, UpdateCircuitSerialNumber,
 * UpdateMapping). Service events for circuit status and device setting changes are attached in
 * OnInitialized and detached in Dispose.
 */
using System;
using System.Threading.Tasks;
using Blazor.ModalDialog;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using ServiceStack;
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    /// <summary>
    /// Implements IDisposable so the handlers attached to the injected service and to UndoAction in
    /// OnInitialized can be removed when the component goes away.
    /// </summary>
    public class NodeDetailBase : ComponentBase, IDisposable
    {
        /// <summary>
        /// Pending setting changes keyed by node id; LoadData lays the entry for SelectedItem.Id
        /// over NewSettings, so edits still show after a reload or after the node is selected
        /// again.
        /// </summary>
        [Parameter] public Dictionary<Guid, List<ConfigurationSetting>> UpdatedSettings { get; set; } = new();
        /// <summary>
        /// Pending circuit changes keyed by node id; AvailableSerialNumbers, AssignedSerialNumbers
        /// and GetSerialNumberStyle read the entry for SelectedItem.Id in place of the loaded
        /// circuit values.
        /// </summary>
        [Parameter] public Dictionary<Guid, List<CircuitSetting>> UpdatedCircuitSettings { get; set; } = new();

        [Parameter] public NodeData SelectedItem { get; set; } = new();
        /// <summary>
        /// These two dictionaries are handed as the same instances to RTDMapModal and
        /// UpdateMapping; ClearRemove and ClearMappingObjects change them in place.
        /// </summary>
        [Parameter] public Dictionary<Guid, List<Guid>> RtdsToAdd { get; set; } = new();
        [Parameter] public Dictionary<Guid, List<Guid>> RtdsToRemove { get; set; } = new();

        protected NodeSettings Settings { get; set; } = new();
        /// <summary>
        /// Copies of Settings.GlobalSettings made in LoadData's finally block, so the view shows
        /// pending values without altering the loaded settings objects.
        /// </summary>
        protected List<ConfigurationSetting> NewSettings { get; set; } = new();
        protected LoadingStatus LoadingStatus { get; private set; }
        /// <summary>
        /// Starts true; EditBadgeClicked flips it.
        /// </summary>
        protected bool EditDisabled { get; private set; } = true;
        protected string ErrorMessage { get; private set; } = string.Empty;
        protected bool AwaitingResetResponse { get; private set; }
        protected bool CircuitsCollapsed { get; set; } = true;

        /// <summary>
        /// Serial numbers of installed devices that no circuit uses, taking a circuit's pending
        /// serial only when its update is flagged IsSerialNumberChanged. Example: installed A, B,
        /// C; circuit 1 loaded A, circuit 2 loaded B with a flagged update to C gives assigned {A,
        /// C} and available {B}.
        /// </summary>
        public HashSet<string> AvailableSerialNumbers
        {
            get
            {
                var assignedSerialNumbers = new HashSet<string>();

                foreach (var circuit in Settings.Circuits)
                {
                    // When the node has no entry, updatedCircuitSettings is null and the ?? false
                    // below treats every circuit as unchanged.
                    UpdatedCircuitSettings.TryGetValue(SelectedItem.Id, out var updatedCircuitSettings);

                    var circuitSerialNumberChanged = updatedCircuitSettings?.Any(o => o.CircuitNumber == circuit.CircuitNumber && o.IsSerialNumberChanged) ?? false;

                    var sn = circuitSerialNumberChanged
                        ? UpdatedCircuitSettings[SelectedItem.Id].Single(o => o.CircuitNumber == circuit.CircuitNumber).SerialNumber
                        : circuit.SerialNumber;

                    // Empty and "0" both mean no device is assigned, so they never remove a serial
                    // from the available set.
                    if (!sn.IsNullOrEmpty() && sn != "0")
                    {
                        assignedSerialNumbers.Add(sn);
                    }
                }

                var availableSerialNumbers = new HashSet<string>();

                // The result set also collapses duplicate serials among installed devices.
                foreach (var sn in Settings.InstalledDevices.Select(id => id.SerialNumber).Except(assignedSerialNumbers.ToArray()))
                {
                    availableSerialNumbers.Add(sn);
                }

                return availableSerialNumbers;
            }
        }

        /// <summary>
        /// Unlike AvailableSerialNumbers, adds both the loaded serial and any pending serial
        /// without checking IsSerialNumberChanged, so one circuit can contribute two values.
        /// Example: circuit loaded A with a pending B adds both A and B.
        /// </summary>
        public HashSet<string> AssignedSerialNumbers
        {
            get
            {
                var assignedSerialNumbers = new HashSet<string>();

                foreach (var circuit in Settings.Circuits)
                {
                    assignedSerialNumbers.Add(circuit.SerialNumber);

                    if (UpdatedCircuitSettings.TryGetValue(SelectedItem.Id, out var updatedCircuitSettings))
                    {
                        var updatedCircuit = updatedCircuitSettings.SingleOrDefault(o => o.CircuitNumber == circuit.CircuitNumber);
                        // Adds null when no pending entry matches the circuit; the RemoveWhere
                        // below drops it. SingleOrDefault throws if two pending entries share a
                        // circuit number.
                        assignedSerialNumbers.Add(updatedCircuit?.SerialNumber);
                    }
                }

                // Removes the placeholders (null, empty, "0") added above.
                assignedSerialNumbers.RemoveWhere(sn => sn.IsNullOrEmpty() || sn == "0");

                return assignedSerialNumbers;
            }
        }

        [Inject] private NetworkManagementService NetworkManagementService { get; set; }
        [Inject] protected IModalDialogService ModalDialog { get; set; }
        [Inject] public ITraceNetSyncUploadService TraceNetSyncUploadService { get; set; }

        [Parameter] public Action<ConfigurationSetting, string> UpdateSetting { get; set; }
        [Parameter] public Action<ConfigurationSetting, Dictionary<Guid, List<Guid>>,Dictionary<Guid, List<Guid>>, string> UpdateMapping { get; set; }
        [Parameter] public Action<CircuitSetting, string> RenameCircuit { get; set; }
        [Parameter] public Action<CircuitSetting, string> UpdateCircuitSerialNumber { get; set; }
        [Parameter] public UpdatingStatus UpdatingStatus { get; set; }
        [Parameter] public EventCallback OnNetworkStopFirmwareRefresh { get; set; }

        [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }
        /// <summary>
        /// OnInitialized adds ClearRemove to this delegate, so invoking UndoAction also removes the
        /// RTD from the pending removals held here.
        /// </summary>
        [Parameter]public Action<(Guid group, Guid rcu)> UndoAction { get; set; }
        [Parameter] public bool CardManagementOperationIsProcessing{ get; set; }
        /// <summary>
        /// True whenever the node itself is not Configured; for a Configured node, true only if it
        /// has circuits and at least one is not Configured. Example: Configured with zero circuits
        /// gives false.
        /// </summary>
        protected bool ConfigurationErrors => Settings.Status == DeviceRegistrationStatus.Configured
                                              ? Settings.Circuits.Count != 0 && Settings.Circuits.Any(c => c.Status != DeviceRegistrationStatus.Configured)
                                              : true;

        protected override void OnInitialized()
        {
            // Handlers go on an injected service, so they are removed in Dispose in the same
            // pairing.
            NetworkManagementService.OnCircuitRegistrationStatusUpdated += UpdateCircuitStatus;
            NetworkManagementService.OnDeviceSettingUpdated += UpdateDeviceSetting;
            UndoAction += ClearRemove;
        }

        /// <summary>
        /// Undoes a pending RTD removal by deleting the rcu id from its group's list; a group with
        /// no entry is ignored.
        /// </summary>
        public void ClearRemove((Guid group, Guid rcu) reAdd)
        {
            if (RtdsToRemove.Keys.Contains(reAdd.group))
            {
                RtdsToRemove[reAdd.group].Remove(reAdd.rcu);
            }
        }

        /// <summary>
        /// Runs on every parameter set, so each re-render from the parent fetches the node settings
        /// again.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await LoadData();
        }

        /// <summary>
        /// Opens the RTD mapping dialog
        /// </summary>
        protected async  Task OpenRTDMappingModal()
        {
            // Background click is turned off so the mapping dialog closes only through its own
            // controls.
            var modalOptions = new ModalDialogOptions()
            {
                Style = "liquid-modal-dialog alarm-modal-body",
                BackgroundClickToClose = false
            };


            // Passes the dictionaries by reference, so changes the modal makes to RtdsToAdd and
            // RtdsToRemove are seen here.
            var parameters = new ModalDialogParameters
            {
                { nameof(RTDMapModal.Settings), Settings},
                { nameof(RTDMapModal.UpdateMapping), UpdateMapping },
                { nameof(RTDMapModal.RtdsToAdd), RtdsToAdd },
                { nameof(RTDMapModal.RtdsToRemove), RtdsToRemove },
                { nameof(RTDMapModal.SelectedItemId), SelectedItem.Id }
            };

            await ModalDialog.ShowDialogAsync<RTDMapModal>("Map RTDs", modalOptions, parameters);
        }

        /// <summary>
        /// Toggles edit mode; the warning dialog is shown only when editing is being turned on, not
        /// off.
        /// </summary>
        protected async void EditBadgeClicked()
        {
            EditDisabled = !EditDisabled;

            if (!EditDisabled)
            {
                var modalOptions = new ModalDialogOptions();
                var parameters = new ModalDialogParameters
                {
                    { nameof(AlertModal.AlertMessage), "Any settings changes saved here will be broadcast to network devices and update their configuration. Incorrect settings may cause instability. Ensure all values are correct after editing and before saving."}
                };
                await ModalDialog.ShowDialogAsync<AlertModal>("Edit Settings", modalOptions, parameters);
            }
        }

        /// <summary>
        /// Queues a re-render of this component, then awaits the OnNetworkStopFirmwareRefresh
        /// callback.
        /// </summary>
        protected async void Refresh()
        {
            InvokeAsync(StateHasChanged);

            await OnNetworkStopFirmwareRefresh.InvokeAsync();
        }


        /// <summary>
        /// Retrieves the Node Settings from the database
        /// </summary>
        private async Task LoadData()
        {
            // Null, Remove and None nodes have no settings; returning here keeps the previous
            // Settings, NewSettings and LoadingStatus as they were.
            if (SelectedItem == null || SelectedItem.Type == NodeType.Remove || SelectedItem.Type == NodeType.None)
            {
                return;
            }

            // The final status is applied only in the finally block, so Loading stays visible
            // until NewSettings has been rebuilt.
            var newState = LoadingStatus;
            try
            {
                ErrorMessage = string.Empty;
                LoadingStatus = LoadingStatus.Loading;

                // Renders the Loading state before the service call is awaited.
                await InvokeAsync(StateHasChanged);

                // If the selected node is a new circuit or rtd, there is not yet a node settings object to load
                if (SelectedItem.Status == NetworkItemStatus.New)
                {
                    Settings = new NodeSettings();
                }
                else
                {
                    var result = await NetworkManagementService.GetNetworkNodeSettings(SelectedItem.ParentId, SelectedItem.Id, SelectedItem.Type.ToQuery());
                    Settings = new NodeSettings(result);
                    // Circuits are sorted by circuit number so they keep a stable display order.
                    Settings.Circuits = Settings.Circuits.OrderBy(c => c.CircuitNumber).ToList();
                }

                // Gather and add information to the settings object so the display is flexible and populated
                if (SelectedItem.Type == NodeType.Site)
                {
                    // Firmware upload and apply controls are added only on Site nodes.
                    var user = await CheckUserRole();
                    // Waits for the authentication task; firmware controls are only added for
                    // Admin and Manager users.
                    if (user.IsInRole("Admin") || user.IsInRole("Manager"))
                    {
                        await AddFirmwareControls();
                    }
                }
                else if (SelectedItem.Type == NodeType.Bridge)
                {
                    // Bridge nodes get a configuration upload control in place of firmware
                    // controls.
                    AddGenesisPanelConfigFileUploadControl();
                }

                newState = LoadingStatus.Loaded;
            }
            catch (Exception e)
            {
                // On failure, Settings is replaced with a new NodeSettings so the finally block
                // builds NewSettings from it rather than from partly loaded data.
                Settings = new NodeSettings();
                ErrorMessage = e.Message;
                newState = LoadingStatus.Failed;
            }
            finally
            {
                // support updated values remaining after node deselect
                NewSettings.Clear();
                // Each global setting is copied, and a pending change of the same SettingType for
                // this node replaces the copy's RequestedValue.
                foreach (var setting in Settings.GlobalSettings)
                {
                    var newSetting = ConfigurationSetting.Copy(setting);
                    if (UpdatedSettings.ContainsKey(SelectedItem.Id) && UpdatedSettings[SelectedItem.Id].Any(s => s.SettingType == setting.SettingType))
                    {
                        var updatedSetting = UpdatedSettings[SelectedItem.Id].FirstOrDefault(s => s.SettingType == setting.SettingType);
                        if (updatedSetting == null)
                        {
                            continue;
                        }

                        // For settings with options, the pending RequestedValue holds an option
                        // value and is shown as that option's DisplayName, falling back to the raw
                        // value. Example: option Value 2 named "High" with requested "2" shows
                        // "High".
                        newSetting.RequestedValue = updatedSetting.Options.Any()
                            ? updatedSetting.Options.FirstOrDefault(o => o.Value.ToString() == updatedSetting.RequestedValue)?.DisplayName ?? updatedSetting.RequestedValue
                            : updatedSetting.RequestedValue;
                    }

                    NewSettings.Add(newSetting);
                }

                LoadingStatus = newState;

                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// The upload control is added before the awaited version list is fetched.
        /// </summary>
        private async Task AddFirmwareControls()
        {
            AddFirmwareUploadControl();
            await AddFirmwareSelectList();
        }

        /// <summary>
        /// Choosing an entry from this list calls NetworkManagementService.ApplyFirmware.
        /// </summary>
        private async Task AddFirmwareSelectList()
        {
            var firmwareVersionOptions = await NetworkManagementService.GetFirmwareVersions();

            Settings.SelectLists.Add(new SelectListObject
            {
                Id = "firmware-version-selectlist",
                Category = "Firmware",
                Label = "Apply Firmware",
                SelectAction = NetworkManagementService.ApplyFirmware,
                Items = firmwareVersionOptions
            });
        }

        /// <summary>
        /// Only .genesispackage files are accepted by this uploader.
        /// </summary>
        private void AddFirmwareUploadControl()
        {
            var fileUploader = new FileUploadObject()
            {
                Id = "firmware-file-uploader",
                Category = "Firmware",
                DisplayText = "Upload",
                ButtonClass = "btn-secondary",
                AllowedFileExtensions = new HashSet<string>()
                {
                    ".genesispackage"
                },
                UploadFileAction = NetworkManagementService.UploadFirmware
            };

            Settings.FileUploaders.Add(fileUploader);
        }

        /// <summary>
        /// DeviceId is set to the selected node, unlike the firmware uploader, and uploads go
        /// through TraceNetSyncUploadService.
        /// </summary>
        private void AddGenesisPanelConfigFileUploadControl()
        {
            var fileUploader = new FileUploadObject()
            {
                Id = "genesis-panel-config-file-uploader",
                DeviceId = SelectedItem.Id,
                Category = "Genesis Panel Configuration",
                DisplayText = "Upload Configuration",
                ButtonClass = "btn-secondary",
                UploadFileAction = TraceNetSyncUploadService.UploadTraceNetSyncFileAsync
            };
            Settings.FileUploaders.Add(fileUploader);
        }

        /// <summary>
        /// Builds the inline style for a circuit's serial box. The border is grey when the node has
        /// no pending entry. It is red when the circuit's serial (pending over loaded) is
        /// non-empty, not "0" and shared by more than one circuit. It is a 3px blue border when
        /// updated on a node that is not new, and grey otherwise. Example: circuits 1 and 2 both
        /// resolving to "123" count 2, giving red.
        /// </summary>
        protected string GetSerialNumberStyle(Guid circuitId, bool isSerialNumberUpdated)
        {
            if (!UpdatedCircuitSettings.TryGetValue(SelectedItem.Id, out var updatedCircuitSettings))
            {
                return "width: 125px; border-color: #ced4da; border-radius: 0px; border-right-width: 0px; text-align: right; text-align-last: right;";
            }

            var testSerialNumber = updatedCircuitSettings?.Any(s => s.CircuitId == circuitId) ?? false
                ? updatedCircuitSettings.First(s => s.CircuitId == circuitId).SerialNumber
                : Settings.Circuits.FirstOrDefault(c => c.CircuitId == circuitId)?.SerialNumber ?? "error";

            // Resolves each circuit's serial with the same rule, pending entry first, so
            // duplicates include unsaved changes.
            var serialNumberCount = Settings.Circuits.Count(c =>
                updatedCircuitSettings != null && updatedCircuitSettings.Any(s => s.CircuitId == c.CircuitId)
                    ? updatedCircuitSettings.First(s => s.CircuitId == c.CircuitId).SerialNumber == testSerialNumber
                    : c.SerialNumber == testSerialNumber);

            if (string.IsNullOrEmpty(testSerialNumber) || testSerialNumber == "0" || serialNumberCount <= 1)
            {
                if (isSerialNumberUpdated == false || SelectedItem.Status == NetworkItemStatus.New)
                {
                    return "width: 125px; border-color: #ced4da; border-radius: 0px; border-right-width: 0px; text-align: right; text-align-last: right;";
                }
                return "width: 125px; border-color: #5bc0de; border-radius: 0px; border-width: 3px; text-align: right; text-align-last: right;";
            }

            // show user there is an issue with duplicate serial number selected
            return "width: 125px; border-color: red; border-radius: 0px; border-width: 3px; text-align: right; text-align-last: right;";
        }

        protected void OnCircuitSerialNumberChanged(ChangeEventArgs e, CircuitSetting circuit)
        {
            // A null value becomes "0", which the serial-number checks treat as unassigned.
            var serialNumber = (e.Value ?? 0).ToString();

            UpdateCircuitSerialNumber(circuit, serialNumber);
        }

        protected void OnCircuitRenamed(ChangeEventArgs e, CircuitSetting circuit)
        {
            var name = e.Value?.ToString() ?? string.Empty;

            RenameCircuit(circuit, name);
        }

        protected void OnSettingChange(ConfigurationSetting setting)
        {
            // Passes the loaded setting matched by SettingType with the new value; FirstOrDefault
            // gives null when no global setting has that type.
            var configSetting = Settings.GlobalSettings.FirstOrDefault(s => s.SettingType == setting.SettingType);

            UpdateSetting(configSetting, setting.Value);
        }

        protected void OnControllerCardOperation((string? oldSerialNumber, string newSerialNumber) serialNumbers)
        {
            // circuitId is null when no installed device carries the old serial number.
            Guid? circuitId = Settings.InstalledDevices.FirstOrDefault(map => map.SerialNumber == serialNumbers.oldSerialNumber)?.CircuitId;

            NetworkManagementService.UpdateT2000MappedCards(SelectedItem.Id, serialNumbers.oldSerialNumber, serialNumbers.newSerialNumber, circuitId);
        }

        /// <summary>
        /// Instructs the network management service to download a list of all devices in the network tree
        /// Does not wait for the file to download
        /// </summary>
        protected void OnNetworkConfigDownload()
        {
            // Started without awaiting, so the UI does not wait for the download.
            Task.Run(NetworkManagementService.DownloadNetworkConfigFile);
        }

        /// <summary>
        /// Sends a command to the hub that will send a reset dcu request via dlms
        /// </summary>
        protected async void SendResetMessage()
        {
            // Set so the view can show a pending reset; it is cleared when the call finishes.
            AwaitingResetResponse = true;

            try
            {
                // Runs the service call on the thread pool and awaits it; any exception is shown
                // through ErrorMessage.
                await Task.Run(() => NetworkManagementService.SendResetNetworkDeviceMessage(SelectedItem.Id));
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
            }
            finally
            {
                AwaitingResetResponse = false;
                // Re-renders so the cleared pending state and any error become visible.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Reload data from the database for currently viewed node
        /// </summary>
        public void ReloadData()
        {
            // Starts LoadData through InvokeAsync on the component's dispatcher, then queues a
            // re-render.
            InvokeAsync(() =>
            {
                LoadData().AsTaskResult();

                InvokeAsync(StateHasChanged);
            });
        }

        /// <summary>
        /// Event to invoke when a circuit updates registration request status
        /// </summary>
        private void UpdateCircuitStatus(CircuitSetting updatedCircuit)
        {
            // Null-conditionals cover missing settings; status updates for circuits not in the
            // loaded list are ignored.
            var circuit = Settings?.Circuits?.FirstOrDefault(c => c.CircuitId == updatedCircuit.CircuitId);

            if (null == circuit)
            {
                return;
            }

            circuit.Status = updatedCircuit.Status;

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Event to invoke when a device updates a setting
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="updatedSetting"></param> 
        private void UpdateDeviceSetting(Guid deviceId, ConfigurationSetting updatedSetting)
        {
            // Only events for the node being shown trigger a reload; updates for other devices are
            // ignored.
            if (SelectedItem.Id == deviceId)
            {
                ReloadData();
            }
        }

        /// <summary>
        /// Gets the current user
        /// </summary>
        private async Task<ClaimsPrincipal> CheckUserRole()
        {
            // Awaits the cascaded authentication state to get the current user.
            var authState = await AuthenticationStateTask;
            var user = authState.User;
            return user;
        }

        protected void OnNetworkStopFirmwareUpdate()
        {
            // Started without awaiting, like OnNetworkConfigDownload.
            Task.Run(() => NetworkManagementService.StopNetworkFirmwareUpdate());
        }

        /// <summary>
        /// Empties the dictionaries in place, so every holder of these instances, including
        /// RTDMapModal, sees them cleared.
        /// </summary>
        public void ClearMappingObjects()
        {
            RtdsToAdd.Clear();
            RtdsToRemove.Clear();
        }

        /// <summary>
        /// Detach all events when the component is disposed
        /// </summary>
        public void Dispose()
        {
            // Detaches ClearRemove and the service event handlers attached in OnInitialized.
            UndoAction -= ClearRemove;
            NetworkManagementService.OnCircuitRegistrationStatusUpdated -= UpdateCircuitStatus;
            NetworkManagementService.OnDeviceSettingUpdated -= UpdateDeviceSetting;
        }
    }
}
