/*
 * Backs a modal where the user ticks RTDs to map onto a node's circuit. Pending changes are
 * recorded in the RtdsToAdd and RtdsToRemove dictionaries, keyed by Settings.Id. On
 * initialization, a steam controller loads its existing mapping and the pod/DTM/RTD tree, while
 * any other node type loads the duo sensor list into two parallel lists. Tick state is then
 * rebuilt from assigned RTDs, then pending additions, then pending removals, so a pending removal
 * wins. Each tick or untick moves the RTD id between the two dictionaries and reports the change
 * through UpdateMapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazor.ModalDialog;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using static Galvinia.TraceNetCloud.BlazorUI.Models.RtdMappingsObject;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Modal
{
    public class RTDMapModalBase : ComponentBase
    {
        [Inject]
        protected IModalDialogService ModalDialogService { get; set; }
        [Inject]
        protected IMatToaster Toaster { get; set; }

        [Inject]
        protected IWebConsoleLogger WebConsoleLogger { get; set; }

        [Inject]
        private NetworkManagementService NetworkManagementService { get; set; }

        [Parameter]
        public NodeSettings Settings { get; set; } = new NodeSettings();

        /// <summary>
        /// Supplied by the parent and mutated in place, so the parent's dictionary sees every
        /// pending change.
        /// </summary>
        [Parameter]
        public Dictionary<Guid, List<Guid>> RtdsToAdd { get; set; } = new Dictionary<Guid, List<Guid>>();

        [Parameter]
        public Dictionary<Guid, List<Guid>> RtdsToRemove { get; set; } = new Dictionary<Guid, List<Guid>>();

        /// <summary>
        /// Called after each tick change with the setting, both pending dictionaries and a label.
        /// The label is "Remove" for an untick, or the RTD's parent and name for a tick.
        /// </summary>
        [Parameter]
        public Action<ConfigurationSetting, Dictionary<Guid, List<Guid>>, Dictionary<Guid, List<Guid>>, string> UpdateMapping { get; set; }

        [Parameter]
        public Guid SelectedItemId { get; set; }

        public List<RtdPod> AvailableRtdPods { get; set; } = new List<RtdPod>();

        public List<Rtd> SecondAvailableRtds { get; set; } = new List<Rtd>();

        public List<Rtd> FirstAvailableRtds { get; set; } = new List<Rtd>();

        /// <summary>
        /// Holds only ids ticked in this session. Ticks restored during initialization are not
        /// added here.
        /// </summary>
        public List<Guid> CheckedRtdIds { get; set; } = new List<Guid>();
        /// <summary>
        /// Filled only for a steam controller. It stays empty for other node types.
        /// </summary>
        public List<Guid> AssignedRtds { get; set; } = new List<Guid>();

        protected override async Task OnInitializedAsync()
        {
            if(this.Settings.Type == NodeType.SteamController)
            {
                var steamTraceView = await NetworkManagementService.GetVirtualCircuitMappings();
                // Takes the first steam trace whose controller id matches this node, and uses the
                // keys of its existing mapping as the assigned RTD ids. With no match, steamTrace
                // is null and AssignedRtds stays empty.
                var steamTrace = steamTraceView.SteamTraces.Where(x => x.SteamTraceControllerId == this.Settings.Id)?.FirstOrDefault()?.ExistingRtdDtmMapping;
                
                if(steamTrace != null)
                {
                    this.AssignedRtds = steamTrace.Keys.ToList();
                }

                this.AvailableRtdPods = RtdMappingsObject.SerializeToRtdPods(NetworkManagementService.PodToDtmCircuits());
                this.SetPreExistingCheckboxesSteamTrace();
            }
            else
            {
                var duoRtdView = await NetworkManagementService.GetDuoRtdMappings();

                foreach (var item in duoRtdView.DeviceMappings)
                {
                    // Each list gets its own Rtd instance per sensor, so ticking a sensor in one
                    // list does not tick it in the other.
                    this.FirstAvailableRtds.Add(new Rtd(){Id = item.SensorId, Name = item.SensorName});
                    this.SecondAvailableRtds.Add(new Rtd(){Id = item.SensorId, Name = item.SensorName});
                }

                this.SetPreExistingCheckboxesDuo();
            }
        }

        protected void OnRtdCheckedChange(Rtd rtd, ChangeEventArgs e)
        {
            // A null event or null value counts as unticked.
            rtd.IsChecked = (bool?)e?.Value ?? false;

            if(rtd.IsChecked)
            {
                this.CheckedRtdIds.Add(rtd.Id);
                this.UpdateSelectedRTDs(rtd);
            }
            else
            {
                this.CheckedRtdIds.Remove(rtd.Id);
                this.UndoRtdAssignment(rtd);
            }

            this.StateHasChanged();
        }

        private void UndoRtdAssignment(Rtd rtd)
        {
            // With no circuit on the node there is no device to unmap, so neither dictionary
            // changes and the callback is not invoked.
            if(null == this.Settings.Circuits.FirstOrDefault())
            { 
                return;
            }

            var item = new ConfigurationSetting()
            {
                RtdId = rtd.Id,
                DeviceId = this.Settings.Circuits.First().CircuitId,
                SettingType = rtd.Id.ToString(),
                DisplayName = rtd.Name,
                Remove = true,
                NodeId = this.SelectedItemId
            };

            // Ticking and then unticking RTD R removes R from the node's pending additions and
            // adds it to the pending removals. Repeated unticks append the id again, so the list
            // can hold duplicates.
            if(this.RtdsToAdd.ContainsKey(this.Settings.Id) && this.RtdsToAdd[this.Settings.Id].Contains(rtd.Id))
            { 
                this.RtdsToAdd[this.Settings.Id].Remove(rtd.Id);
            }

            if(this.RtdsToRemove.ContainsKey(this.Settings.Id))
            {
                this.RtdsToRemove[this.Settings.Id].Add(rtd.Id);
            }
            else
            {
                this.RtdsToRemove.Add(this.Settings.Id, new List<Guid>(){ rtd.Id });
            }

            this.UpdateMapping.Invoke(item, this.RtdsToAdd, this.RtdsToRemove, "Remove");
        }

        private void UpdateSelectedRTDs(Rtd rtd)
        {
            // Same guard as for unticking: a node without circuits records nothing.
            if(!this.Settings.Circuits.Any())
            {
                return;
            }

            var item = new ConfigurationSetting()
            {
                DeviceId = this.Settings.Circuits.First().CircuitId,
                RtdId = rtd.Id,
                SettingType = rtd.Id.ToString(),
            };

            // List.Remove drops one occurrence of this id from the pending removals before it is
            // added to the pending additions.
            if(this.RtdsToRemove.ContainsKey(this.Settings.Id) && this.RtdsToRemove[this.Settings.Id].Contains(rtd.Id))
            { 
                this.RtdsToRemove[this.Settings.Id].Remove(rtd.Id);
            }

            if(this.RtdsToAdd.ContainsKey(this.Settings.Id))
            {
                this.RtdsToAdd[this.Settings.Id].Add(rtd.Id);
            }
            else
            {
                this.RtdsToAdd.Add(this.Settings.Id, new List<Guid>(){ rtd.Id });
            }

            // The label joins the parent and RTD names, for example "Pod A | RTD 3".
            this.UpdateMapping.Invoke(item, this.RtdsToAdd, this.RtdsToRemove, rtd.ParentName + " | " + rtd.Name);
        }

        private void SetPreExistingCheckboxesSteamTrace()
        {
            // Flattens pods, then their DTMs, then their RTDs, so every RTD in the tree gets its
            // initial tick state. ToList is needed because ForEach is a List method.
            this.AvailableRtdPods.SelectMany(rtdPod => rtdPod.Dtms.SelectMany(dtm => dtm.Rtds))
                                    .ToList()
                                    .ForEach(ProcessRTD);
            // StateHasChanged runs during initialization so the restored ticks render.
            this.StateHasChanged();
        }
        
        private void SetPreExistingCheckboxesDuo()
        {
            this.FirstAvailableRtds.ForEach(ProcessRTD);

            this.SecondAvailableRtds.ForEach(ProcessRTD);

            this.StateHasChanged();
        }
        
        /// <summary>
        /// The order matters: assigned and pending-add ids set the tick, then a pending removal
        /// clears it. For example, an RTD that is both assigned and pending removal ends unticked.
        /// An RTD matching none of the three keeps its current IsChecked.
        /// </summary>
        private void ProcessRTD(Rtd rtd)
        {
            ProcessAssignedRTDs(rtd);
            ProcessRTDsToAdd(rtd);
            ProcessRTDsToRemove(rtd);
        }

        private void ProcessAssignedRTDs(Rtd rtd)
        {
            if (this.AssignedRtds.Contains(rtd.Id))
            {
                rtd.IsChecked = true;
            }
        }

        private void ProcessRTDsToAdd(Rtd rtd)
        {

            // TryGetValue lets a node with no pending entry be skipped instead of throwing on a
            // missing key.
            if (this.RtdsToAdd.TryGetValue(this.Settings.Id, out var value) && value.Contains(rtd.Id))
            {
                rtd.IsChecked = true;
            }
        }
        
        private void ProcessRTDsToRemove(Rtd rtd)
        {
            // Runs last in ProcessRTD, so a pending removal overrides an earlier tick.
            if (this.RtdsToRemove.TryGetValue(this.Settings.Id, out var value) && value.Contains(rtd.Id))
            {
                rtd.IsChecked = false;
            }
        }
    }
}
