/*
 * Shows one panel device's circuit settings and latest readings, and keeps them up to date.
 * Settings and readings are fetched whenever parameters are set, and again whenever the settings
 * or readings service raises its update event. Both services' polling timers run while the first
 * path segment of the browser location is "panel", and stop elsewhere. Handlers are attached in
 * OnInitialized and detached in Dispose. Failures go to ErrorMessage, are flagged in LoadingStatus
 * and are logged to the web console, while editing happens in a modal dialog that gets a copy of
 * Settings.
 */
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using MatBlazor;
    using global::Blazor.ModalDialog;
    using Microsoft.JSInterop;

    public partial class CircuitDetailsBase : ComponentBase, IDisposable
    {
        [Inject]
        protected IMatToaster Toaster { get; set; }

        [Inject]
        protected IModalDialogService ModalDialog { get; set; }

        [Inject]
        protected ISettingsService SettingsService { get; set; }

        [Inject]
        protected IReadingsService ReadingsService { get; set; }

        [Inject]
        protected IJSRuntime JsRuntime { get; set; }

        [Inject]
        protected IWebConsoleLogger WebConsoleLogger { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }

        [Parameter]
        public Guid DeviceId { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public bool Selected { get; set; }

        [Parameter]
        public EventCallback<FocusModeParameters> OnToggleFocusMode { get; set; }

        [Parameter]
        public EventCallback OnFocusModeOneShot { get; set; }

        [Parameter]
        public EventCallback OnFocusModeOneShotSetting { get; set; }

        [Parameter]
        public List<CircuitDetailView> Circuits { get; set; }

        protected string ErrorMessage { get; set; } = string.Empty;

        protected ActiveView ActiveView { get; set; }

        protected Dictionary<string, List<string>> SettingsValidationErrors { get; set; } = new();

        protected List<ConfigurationSetting> Settings { get; set; } = new();

        protected List<CircuitReadingObject> Readings { get; set; } = new();

        protected LoadingStatus LoadingStatus { get; set; }

        /// <summary>
        /// Null until the first settings load; after that it holds the pending-update count as
        /// text, or an empty string when nothing is pending.
        /// </summary>
        protected string PendingCount { get; set; } = null;

        protected override void OnInitialized()
        {
            // The handlers attached here must be removed in Dispose, or the services keep a
            // reference to this component and call into it after it is gone.
            SettingsService.SettingUpdated += OnSettingUpdated;
            ReadingsService.ReadingUpdated += OnReadingUpdated;
            NavigationManager.LocationChanged += OnLocationChanged;

            // Timers start on initialization whatever the current location is; later navigation
            // decides whether they keep running.
            StartTimers();
        }

        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // An absolute URI split on '/' yields the scheme, an empty string and the host before
            // the path, so index 3 is the first path segment; a path starting with panel, in any
            // letter case, keeps the timers running.
            string[] segments = e.Location.Split('/');
            if (segments[3].Equals("panel", StringComparison.InvariantCultureIgnoreCase))
            {
                StartTimers();
            }
            else
            {
                StopTimers();
            }
        }

        private void StartTimers()
        {
            SettingsService.StartTimer();
            ReadingsService.StartTimer();
        }

        private void StopTimers()
        {
            SettingsService.StopTimer();
            ReadingsService.StopTimer();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Runs on every parameter change, with settings loaded and validated before readings
            // are fetched.
            await LoadSettings();
            await LoadReadings();
        }

        protected async Task LoadReadings()
        {
            try
            {
                // A successful fetch leaves LoadingStatus unchanged, so only LoadSettings can mark
                // the view Complete.
                Readings = await ReadingsService.GetLatestCircuitReadings(DeviceId);
            }
            catch (Exception ex)
            {
                LoadingStatus = LoadingStatus.Failed;
                ErrorMessage = ex.Message;
                await WebConsoleLogger.LogAsync(new { Type = "Circuit Readings", Error = ex });
            }
        }

        protected async Task LoadSettings()
        {
            try
            {
                var settings = await SettingsService.GetPanelDeviceSettings(DeviceId);
                Settings = settings.Settings.ToList();

                //workaround for some values being in the synced settings
                var name = Settings.FindIndex(s => s.SettingType == "Name");
                // FindIndex returns -1 when a type is absent, so each of these three overrides is
                // skipped rather than throwing.
                if (name >= 0) { Settings[name].Value = Settings[name].RequestedValue; };

                var location = Settings.FindIndex(s => s.SettingType == "Location");
                if (location >= 0) { Settings[location].Value = Settings[location].RequestedValue; };

                var processTag = Settings.FindIndex(s => s.SettingType == "ProcessTag");
                if (processTag >= 0) { Settings[processTag].Value = Settings[processTag].RequestedValue; };
                // end of hack

                var pending = Settings.Count(s => s.IsPendingUpdate);
                // For example, 3 pending settings give "3", and none gives an empty string.
                PendingCount = pending > 0 ? pending.ToString() : string.Empty;

                // Validation uses the Settings list just built, after the three overrides above.
                await UpdateSettingErrors();

                // An empty settings list is treated as a failure even when no exception occurred.
                LoadingStatus = Settings.Any() ? LoadingStatus.Complete : LoadingStatus.Failed;
            }
            catch (Exception ex)
            {
                LoadingStatus = LoadingStatus.Failed;
                ErrorMessage = ex.Message;
                await WebConsoleLogger.LogAsync(new { Type = "Circuit Setting", Error = ex });
            }
        }

        protected async void OnEditClick()
        {
            ModalDialogOptions options = new()
            {
                Style = "liquid-modal-dialog",
                BackgroundClickToClose = false,
            };

            ModalDialogParameters parameters = new()
            {
                {"DeviceId", DeviceId},
                {"NewSettings", CloneSettings() },
                {"NewSettingsValidationErrors", SettingsValidationErrors}
            };

            ModalDialogResult result = await ModalDialog.ShowDialogAsync<EditSettingsModal>("Edit Settings", options, parameters);
        }

        protected List<ConfigurationSetting> CloneSettings()
        {
            var settings = CloneHelper.Clone(Settings);
            // Wraps whatever CloneHelper.Clone returns in a new List, so the caller gets a
            // separate list object.
            return new List<ConfigurationSetting>(settings);
        }

        protected async Task UpdateSettingErrors()
        {
            // Clearing first means that if validation throws, the errors shown stay empty instead
            // of keeping stale entries.
            SettingsValidationErrors.Clear();

            try
            {
                SettingsValidationErrors = await SettingsService.ValidateCircuitSettings(DeviceId, Settings);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                await WebConsoleLogger.LogAsync(new { Type = "Circuit Setting", Error = ex });
            }
        }

        protected void ReloadData()
        {
            // Both loads are started on the thread pool and not awaited, so they run concurrently,
            // and this method neither waits for them nor requests a re-render.
            Task.Run(LoadSettings);
            Task.Run(LoadReadings);
        }

        private async Task OnSettingUpdated(ConfigurationSetting newSetting)
        {
            await WebConsoleLogger.LogAsync(new { Type = "Circuit Setting", newSetting.SettingType });
            await LoadSettings();
            // Service events can arrive outside the renderer's synchronization context, so the
            // re-render is dispatched through InvokeAsync.
            await InvokeAsync(StateHasChanged);
        }

        private async void OnReadingUpdated(string settingType)
        {
            await WebConsoleLogger.LogAsync(new { Type = "Circuit Readings", settingType });
            await LoadReadings();
            await InvokeAsync(StateHasChanged);
        }

        protected void ChangeView(ActiveView newView)
        {
            ActiveView = newView;
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            SettingsService.SettingUpdated -= OnSettingUpdated;
            ReadingsService.ReadingUpdated -= OnReadingUpdated;
            NavigationManager.LocationChanged -= OnLocationChanged;
        }
    }
}
