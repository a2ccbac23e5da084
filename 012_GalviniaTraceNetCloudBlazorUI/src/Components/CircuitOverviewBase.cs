/*
 * Shows one circuit's details and gauges and keeps them current through service events and polling
 * timers. On initialization it checks authentication, subscribes to circuit, setting,
 * settings-validation and navigation events, and starts the circuit and settings timers; Dispose
 * removes the same handlers. Data is loaded after the first render and again on each later
 * parameter set: LoadData points the circuit service at the selected ID, raises its CircuitUpdated
 * event with the current circuit, rebuilds the diagram and draws each gauge through JavaScript.
 * Navigation starts the timers on "panel" routes and stops them on any other route.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations.EnumExtensions;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components
{
    public class CircuitOverviewBase : ComponentBase, IDisposable
    {
        [Inject] protected IJSRuntime JsRuntime { get; set; } = default!;
        [Inject] protected ICircuitDetailService CircuitDetailService { get; set; } = default!;
        [Inject] protected ISettingsService SettingsService { get; set; } = default!;
        [Inject] protected IWebConsoleLogger WebConsoleLogger { get; set; } = default!;
        [Inject] protected NavigationManager NavigationManager { get; set; } = default!;
        [Inject] protected Blazor.ModalDialog.IModalDialogService ModalDialog { get; set; } = default!;
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;
        /// <summary>
        /// Set to Loaded or Failed by LoadData.
        /// </summary>
        protected LoadingStatus LoadingStatus { get; set; }
        [Parameter]
        public Guid SelectedCircuitId
        {
            get => _selectedCircuitId;
            // Only a changed ID resets the token source; cancelling it and creating a new one
            // means cts never keeps a cancelled source. While cts is still null (before
            // OnInitializedAsync), the ID is stored and nothing else happens.
            set
            {
                if (_selectedCircuitId != value)
                {
                    _selectedCircuitId = value;
                    //Reset timers with new selected circuit ID
                    if (cts != null)
                    {
                        if (cts.Token.CanBeCanceled)
                        {
                            cts.Cancel();
                            cts = new System.Threading.CancellationTokenSource();
                        }
                    }
                }
            }
        }
        [Parameter] public EventCallback<NavigationOption> SelectedPaneChanged { get; set; }
        [Parameter] public EventCallback<NavigationOption> CircuitNavigated { get; set; }
        [Parameter] public NavigationOption SelectedPane { get; set; } = NavigationOption.CircuitDetails;
        protected CircuitDiagram CircuitDiagramDetails { get; set; } = new CircuitDiagram(new CircuitDetailView());
        protected string? ErrorMessage { get; set; } = default!;
        protected string icon = "mdi-chart-line";
        protected bool Rendered { get; set; }
        private Guid _selectedCircuitId;
        /// <summary>
        /// Mirrors the latest flag raised by SettingsValidationUpdated.
        /// </summary>
        protected bool InvalidSettings = false;
        /// <summary>
        /// Created in OnInitializedAsync; it may still be null if Dispose runs before that method completes.
        /// </summary>
        CancellationTokenSource cts = default!;
        bool domReload = false;

        protected override async Task OnInitializedAsync()
        {
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();

            var user = authState.User;

            // Unauthenticated users are redirected to the login page.
            if (!user.Identity.IsAuthenticated)
            {
                NavigationManager.NavigateTo("/Identity/Account/Login");
            }

            // Created before the subscriptions and timers start, so the setter finds a token
            // source.
            cts = new System.Threading.CancellationTokenSource();

            //Subscribe to Service Updates
            CircuitDetailService.CircuitUpdated += UpdateCircuit;
            SettingsService.SettingUpdated += OnSettingUpdated;

            SettingsService.SettingsValidationUpdated += OnSettingsValidationChanged;
            NavigationManager.LocationChanged += OnLocationChanged;
            // The timers start here on every initialization; after that only OnLocationChanged
            // starts or stops them.
            StartTimers();
        }

        private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // Handle location change

            var split = e.Location.Split("/");
            if (split[3].Equals("panel", StringComparison.InvariantCultureIgnoreCase))
            {
                StartTimers();
            }
            else { StopTimers(); }
            icon = "mdi-chart-line";
        }

        private void StartTimers()
        {
            CircuitDetailService.StartTimer();
            SettingsService.StartTimer();
        }

        private void StopTimers()
        {
            CircuitDetailService.StopTimer();
            SettingsService.StopTimer();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The first load waits until after the first render, because the gauge drawing goes
            // through JavaScript interop and targets elements that must already be rendered.
            if (firstRender)
            {
                Rendered = true;
                await LoadData();
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // Before the first render this is false, so parameter changes made that early do not
            // trigger a load; OnAfterRenderAsync does the first one.
            if (Rendered)
            {
                await LoadData();
            }
        }

        protected async Task LoadData()
        {
            // Clearing the message and re-rendering first hides any error from an earlier load
            // while this one runs.
            ErrorMessage = String.Empty;
            await InvokeAsync(() => StateHasChanged());

            try
            {
                //load the circuit, 
                await CircuitDetailService.SetCircuit(SelectedCircuitId);

                //trigger all the update subscribers by notifying them with the current value.
                await CircuitDetailService.CircuitUpdated(CircuitDetailService.Circuit);
                // Rebuilt from the service's circuit after the event, so the diagram matches what
                // was just loaded.
                CircuitDiagramDetails = new CircuitDiagram(CircuitDetailService.Circuit);
                LoadingStatus = LoadingStatus.Loaded;
            }
            catch (Exception e)
            {
                // Any exception from loading or from an event subscriber ends here, and its
                // message is shown instead.
                LoadingStatus = LoadingStatus.Failed;
                ErrorMessage = e.Message;
            }
            finally
            {
                // Runs on success and on failure; the re-render comes first so the gauge
                // containers exist before JavaScript draws into them.
                await InvokeAsync(() => StateHasChanged());
                // Gauges are drawn only when the diagram has any and the circuit is not disabled.
                if(CircuitDiagramDetails.Gauges.Any() && CircuitDetailService.Circuit.IsNotDisabled) 
                    await UpdateGauges();
            }
        }

        /// <summary>
        /// Returns void so it can be wired to handlers that expect no Task; LoadData catches
        /// exceptions from loading itself.
        /// </summary>
        protected async void ReloadData()
        {
            await LoadData();
        }

        private async Task UpdateCircuit(CircuitDetailView newCircuitDetails)
        {
            CircuitDiagramDetails = new CircuitDiagram(newCircuitDetails);
            await WebConsoleLogger.LogAsync(new
            {
                source = "Circuit Overview",
                circuitDetails = newCircuitDetails
            });
            // Drawing runs through Task.Run only for circuits that are not disabled; the diagram
            // and log entry are updated either way.
            if (CircuitDetailService.Circuit.IsNotDisabled)
                await Task.Run(async () => await UpdateGauges());
        }

        protected async Task UpdateGauge(GaugeDiagramObject gauge)
        {
            domReload = !domReload;
            // Sends the gauge type's display value and the gauge's target div, SVG ID, reading,
            // unit, threshold tags and negative-reading and mirroring flags, in that order, to the
            // script function.
            await JsRuntime.InvokeVoidAsync("gaugeDiagram.createGaugeObject",
                 gauge.Type.GetDisplayValue(), 
                 gauge.ParentDivId, 
                 gauge.SvgId, 
                 gauge.Reading, 
                 gauge.Unit,
                 gauge.ThresholdTags, 
                 gauge.AllowNegativeReadings,
                 gauge.Mirrored);
            // Re-renders after each gauge, so one UpdateGauges call renders once per gauge.
            await InvokeAsync(() => StateHasChanged());
        }

        protected async Task UpdateGauges(bool ClearErrors=true)
        {
            // Callers can pass false to keep an error message that is already showing.
            if(ClearErrors)
                ErrorMessage=string.Empty;

            if (CircuitDiagramDetails is not null && CircuitDiagramDetails.Gauges.Any())
            {
                // Gauges are drawn one after another; each awaits its script call and render
                // before the next starts.
                foreach (var gauge in CircuitDiagramDetails.Gauges)
                {
                    await UpdateGauge(gauge);
                }
            }
        }

        protected async Task SetPane(NavigationOption pane)
        {
            SelectedPane = pane;
            // The local value is set before the callback, so the parent receives the new pane and
            // this component renders it even if the parent does not pass it back.
            await SelectedPaneChanged.InvokeAsync(SelectedPane);
            await InvokeAsync(() => StateHasChanged());

        }

        protected async Task OpenHistory(NavigationOption pane)
        {            
            // The history page is addressed only by circuit ID; the pane argument does not affect
            // the route.
            NavigationManager.NavigateTo($"/charting/{SelectedCircuitId}"); 
            await InvokeAsync(() => StateHasChanged());           
        }

        private async Task OnSettingUpdated(ConfigurationSetting newSetting)
        {
            await WebConsoleLogger.LogAsync(new
            {
                source = "Circuit Overview",
                SettingType = newSetting.SettingType
            });
            // The setting itself is not stored here; the re-render alone picks up the change.
            await InvokeAsync(() => StateHasChanged());
        }

        private void OnSettingsValidationChanged(bool invalid)
        {
            InvalidSettings = invalid;
            // The handler is synchronous, so the re-render is queued without being awaited.
            this.InvokeAsync(() => StateHasChanged());
        }

        public void Dispose()
        {
            //unsubscribe from service updates
            CircuitDetailService.CircuitUpdated -= UpdateCircuit;
            SettingsService.SettingUpdated -= OnSettingUpdated;
            SettingsService.SettingsValidationUpdated -= OnSettingsValidationChanged;
            // Each handler removed here matches one added in OnInitializedAsync, so the services
            // and NavigationManager stop calling into this disposed component.
            NavigationManager.LocationChanged -= OnLocationChanged;
            cts?.Dispose();
        }
    }
}
