/*
 * Drives a modal for switching the power state of every selected dashboard circuit. A dynamic
 * selection value is parsed into CircuitPowerStateSetting and the user confirms through a Yes/No
 * message box. On Yes, each selected circuit is updated one at a time through the settings
 * service, and then the parent's ReloadData callback fires. UpdatingCircuitPowerState is shared
 * state that moves to Updating and then to Updated or Failed, with a re-render after each change.
 * A failure on one circuit is toasted, and the loop goes on to the next circuit.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Blazor.ModalDialog;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Modal
{
    public class PowerStateModalBase : ComponentBase
    {
        [Inject]
        protected IModalDialogService ModalDialog { get; set; }
        [Inject]
        protected IMatToaster Toaster { get; set; }

        [Inject]
        protected IWebConsoleLogger WebConsoleLogger { get; set; }

        [Inject]
        protected ISettingsService SettingsService { get; set; }

        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        [Parameter]
        public List<SettingOption> PowerStateOptions { get; set; }

        [Parameter]
        public List<DashboardViewItem> SelectedDashboardItems { get; set; }

        [Parameter]
        public EventCallback ReloadData { get; set; }

        protected CircuitPowerStateSetting SelectedCircuitStatus { get; set; }

        /// <summary>
        /// The value arrives as dynamic, so the enum parse is resolved at runtime. A value that
        /// does not parse is logged and toasted, and no circuit is changed.
        /// </summary>
        protected async void OnCircuitStatusSelected(dynamic value)
        {
            try
            {
                if (!Enum.TryParse(value, out CircuitPowerStateSetting parsedStatus))
                {
                    await LogAndToastError($"{value} is not a valid power state");
                    return;
                }

                SelectedCircuitStatus = Enum.Parse<CircuitPowerStateSetting>(value);

                // Button1 is the default, so the first (Yes) button is preselected.
                var result = await ModalDialog.ShowMessageBoxAsync("Circuit Status Change", "Are you sure you want to change Circuit Status?", MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1);

                if (result == MessageBoxDialogResult.Yes)
                {
                    // The per-circuit updates are awaited, so ReloadData runs after they finish.
                    await ChangeCircuitStatusAsync(SelectedCircuitStatus);
                    await ReloadData.InvokeAsync(null);
                }
            }
            catch (Exception ex)
            {
                // Errors from parsing, the dialog or ReloadData land here. Per-circuit update
                // failures are caught inside ChangeCircuitStatusAsync and do not reach this
                // handler.
                await LogAndToastError(ex.Message);
            }

            // The toast always shows the selected value, while the specific error message goes
            // only to the web console log.
            async Task LogAndToastError(string errorMessage)
            {
                Toaster.Add($"{value} is not a valid selection", MatToastType.Danger, "Error");
                await WebConsoleLogger.LogAsync(errorMessage);
            }
        }

        /// <summary>
        /// Starts the update without a confirmation dialog and without calling ReloadData. Because
        /// the method is async void, callers cannot await it to learn when the updates finish.
        /// </summary>
        public async void ChangeCircuitStatus(CircuitPowerStateSetting value)
        {
            await ChangeCircuitStatusAsync(value);
        }

        private async Task ChangeCircuitStatusAsync(CircuitPowerStateSetting value)
        {
            // Circuits are updated one after another. An empty SelectedDashboardItems list does
            // nothing and leaves UpdatingCircuitPowerState unchanged.
            foreach (var circuit in this.SelectedDashboardItems)
            {
                try
                {
                    UpdatingCircuitPowerState = UpdatingStatus.Updating;
                    // InvokeAsync runs StateHasChanged on the component's dispatcher, so the
                    // Updating state renders before the service call returns.
                    await InvokeAsync(StateHasChanged);

                    await this.SettingsService.ChangeCircuitPowerState(circuit.CircuitId, value);

                    Toaster.Add("Circuit Status updated successfully.", MatToastType.Success, "Success");

                    UpdatingCircuitPowerState = UpdatingStatus.Updated;
                    await InvokeAsync(StateHasChanged);
                    // The dialog is closed after each successful circuit, not once after the loop.
                    ModalDialog.Close();
                }
                catch (Exception ex)
                {
                    // A later successful circuit sets Updated again, so the final status reflects
                    // only the last circuit processed.
                    UpdatingCircuitPowerState = UpdatingStatus.Failed;
                    await InvokeAsync(StateHasChanged);
                    Toaster.Add(ex.Message, MatToastType.Danger, "Error");
                }
            }
        }

        /// <summary>
        /// Pairs the power-state setting with Disabled by default. Nothing in this class reassigns
        /// it.
        /// </summary>
        protected ConfigurationSetting CircuitStatus { get; set; } = new()
        {
            SettingEnum = EmbryxCircuitSetting.PowerState,
            Value = CircuitPowerStateSetting.Disabled.ToString()
        };

        /// <summary>
        /// Starts at Updated, the idle value, until an update begins.
        /// </summary>
        protected UpdatingStatus UpdatingCircuitPowerState { get; set; } = UpdatingStatus.Updated;
    }
}
