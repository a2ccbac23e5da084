using Blazor.ModalDialog;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Pages
{
#pragma warning disable CS0436
    [Authorize]
#pragma warning restore CS0436
    public class PanelDetailBase : ComponentBase, IDisposable
    {
        private Guid _selectedCircuitId = Guid.Empty;
        private bool isToggled;
        protected Guid PanelId { get; set; } = Guid.Empty;
        public NavigationOption RightPane { get; set; } = NavigationOption.CircuitDetails;

        /// <summary>
        /// Interface that injects the panel detail service
        /// </summary>
        [Inject]
        protected IPanelDetailService PanelDetailService {
            get;
            set;
        }


        /// <summary>
        /// Interface that injects the Focus Mode service
        /// </summary>
        [Inject]
        protected IFocusModeManager FocusModeManager {
            get;
            set;
        }

        /// <summary>
        /// Interface that fires off dialog boxes
        /// </summary>
        [Inject]
        protected IModalDialogService ModalDialog {
            get;
            set;
        }

        /// <summary>
        /// Manages navigation and location changes
        /// </summary>
        [Inject]
        protected NavigationManager NavigationManager {
            get;
            set;
        }

        [Parameter]
        public string PanelIdString {
            get;
            set;
        }

        [Parameter]
        public string SelectedCircuitIdString {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the selected circuit id
        /// </summary>
        protected Guid SelectedCircuitId {
            get {
                return _selectedCircuitId;
            }

            set {
                // When the circuit Id is set, StateHasChanged should be called
                // however, it can only be called on the thread from which the
                // component initialized in. This property is bound by panel
                // detail components which are not on the correct thread.
                FocusModeManager.Unregister(new FocusCircuit { CircuitId = _selectedCircuitId });
                _selectedCircuitId = value;
                // Keeps the URL in step with the selection; with the third argument false, the
                // page is not force-reloaded.
                NavigationManager.NavigateTo($"/panel/{PanelIdString}/circuit/{value}", false, false);
                StateHasChanged();
                // Registers the new circuit only after the field has been updated, so the new id
                // is the one that gets registered.
                FocusModeManager.Register(new FocusCircuit { CircuitId = _selectedCircuitId });
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether setting call returned errors
        /// </summary>
        protected bool SettingErrors {
            get;
            set;
        }

        /// <summary>
        /// Gets the sorted circuits of the panel
        /// </summary>
        public List<CircuitDetailView> Circuits => PanelDetailService.SortedCircuits;

        /// <summary>
        /// Gets or sets a reference to the current circuit view.
        /// </summary>
        public CircuitDetailView Circuit { get; set; }

        /// <summary>
        /// First initialization bootstrap
        /// </summary>
        /// <returns>Awaitable task</returns>
        protected override async Task OnInitializedAsync()
        {
            PanelDetailService.SelectedCircuitChanged += OnSelectedCircuitChanged;
            NavigationManager.LocationChanged += OnLocationChanged;
            FocusModeManager.StopFocusModeUpdate += StopFocusModeUpdate;
            FocusModeManager.FocusModeUpdate += FocusModeUpdate;

            // The selection is set before PanelId is parsed, so the setter builds its URL from
            // PanelIdString, not from PanelId.
            if (Guid.TryParse(SelectedCircuitIdString, out Guid circuitId))
            {
                // This goes through the setter, which unregisters Guid.Empty, navigates and
                // registers the parsed id. When parsing fails, the selection stays Guid.Empty.
                SelectedCircuitId = circuitId;
            }

            if (Guid.TryParse(PanelIdString, out Guid parsedPanelId))
            {
                PanelId = parsedPanelId;
            }

            // Circuits are loaded here; Circuit and the focus flags below can only be matched
            // after this await finishes.
            await PanelDetailService.SetPanelDetail(PanelId);

            Circuit = PanelDetailService.SortedCircuits.FirstOrDefault(x => x.CircuitId == SelectedCircuitId);

            // Restores the focus flags for circuits whose focus mode was started before this page
            // was built.
            foreach (var activeCircuitId in FocusModeManager.ActiveFocusModes)
            {
                CircuitDetailView circuit = PanelDetailService.SortedCircuits.FirstOrDefault(x => x.CircuitId == activeCircuitId);
                if(circuit != null)
                {
                    circuit.FocusModeActive = true;
                }
            }
            StateHasChanged();
        }

        /// <summary>
        /// Toggles focus mode expanded state
        /// </summary>
        public void ToggleFocusMode(FocusModeParameters parameters)
        {
            // isToggled is one flag for the whole page, so it is taken from the focus state of the
            // selected circuit before it is flipped.
            isToggled = !FocusModeManager.FocusModeIsActive(SelectedCircuitId);
            Circuit = PanelDetailService.SortedCircuits.FirstOrDefault(x => x.CircuitId == SelectedCircuitId);
            // When no circuit matches SelectedCircuitId, Circuit is null and this line throws.
            Circuit.FocusModeActive = isToggled;

            if (!isToggled)
            {
                FocusModeManager.EndFocusMode(new FocusCircuit() { CircuitId = SelectedCircuitId });
            }
            else
            {
                FocusModeManager.BeginFocusMode(new FocusCircuit() { CircuitId = SelectedCircuitId }, parameters);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Handles the event when focus mode is engaged
        /// </summary>
        public void FocusModeOneShot()
        {
            FocusModeManager.FetchReading(SelectedCircuitId);
        }

        /// <summary>
        /// Handles the event when focus mode settings are engaged
        /// </summary>
        public void FocusModeOneShotSetting()
        {
            FocusModeManager.FetchSetting(SelectedCircuitId);
        }

        /// <summary>
        /// Aligns the circuit view to non-focus-mode components
        /// </summary>
        /// <param name="focusCircuit">The minimum information required to stop the FocusModeManager</param>
        private async void StopFocusModeUpdate(IFocusCircuit focusCircuit)
        {
            // The handler reacts to any stop event and ignores focusCircuit, so the flag is
            // cleared on whichever circuit is currently shown.
            if (Circuit is not null)
            {
                Circuit.FocusModeActive = false;
                isToggled = false;
                // Manager events can arrive off the renderer's context, so the re-render is
                // marshalled through InvokeAsync.
                await InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// relays the Focus Mode updates
        /// </summary>
        /// <param name="focusCircuit">The minimum information required to perform a cycle.</param>
        private async void FocusModeUpdate(IFocusCircuit focusCircuit)
        {
            // Sets flags only; it never clears them. Circuits on other panels are skipped by the
            // Any check.
            foreach (var activeCircuitId in FocusModeManager.ActiveFocusModes)
            {
                if (PanelDetailService.SortedCircuits.Any(x => x.CircuitId == activeCircuitId))
                {
                    PanelDetailService.SortedCircuits.FirstOrDefault(x => x.CircuitId == activeCircuitId).FocusModeActive = true;
                }
                
            }
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Handles the navigation manager on changed event 
        /// </summary>
        /// <param name="sender">non-null reference to the navigation sender</param>
        /// <param name="e">non-null reference to the navigation event args</param>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            var pathSlice = e.Location.Split('/')[3];

            // Timers run only while the first segment is "panel", in any letter case; every other
            // page stops them.
            if (pathSlice.Equals("panel", StringComparison.InvariantCultureIgnoreCase))
            {
                StartTimers();
            }
            else
            {
                StopTimers();
            }
        }

        /// <summary>
        /// Starts the timer
        /// </summary>
        private void StartTimers()
        {
            PanelDetailService.StartTimer();
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        private void StopTimers()
        {
            PanelDetailService.StopTimer();
        }

        /// <summary>
        /// Handles the panel detail service event when a circuit is changed.
        /// </summary>
        /// <param name="circuitId">The circuit Id that was changed</param>
        private void OnSelectedCircuitChanged(Guid circuitId)
        {
            // Goes through the property setter, so focus registration and the URL follow each
            // change of selection.
            SelectedCircuitId = circuitId;
        }

        /// <summary>
        /// Callback function to handle navigation buttons
        /// </summary>
        /// <param name="option">enumeration that describes navigation option</param>
        protected void OnCircuitNavigated(NavigationOption option)
        {
            PanelDetailService.ChangeSelectedCircuit(option);
        }

        /// <summary>
        /// Disposes the Object on exit
        /// </summary>
        public async void Dispose()
        {
            // Read before Unregister so that the state before and after can be compared; the alert
            // is shown only when this unregister is what ended an active focus mode.
            var isFocusModeActive = FocusModeManager.FocusModeIsActive(SelectedCircuitId);

            FocusModeManager.Unregister(new FocusCircuit { CircuitId = SelectedCircuitId });

            // The alert message reads Circuit.CircuitName, so Circuit must be set whenever focus
            // mode was active for the selected circuit.
            if (isFocusModeActive && !FocusModeManager.FocusModeIsActive(SelectedCircuitId))
            {
                ModalDialogOptions modalDialogOptions = new();

                ModalDialogParameters modalDialogParameters = new()
                {
                    { "AlertMessage", $"You have exited focus mode on circuit {Circuit.CircuitName}." },
                };

                await ModalDialog.ShowDialogAsync<AlertModal>($"Exited Focus Mode", modalDialogOptions, modalDialogParameters);
            }

            // Handlers are detached after the awaited dialog, so events raised while the dialog is
            // open still reach this component.
            PanelDetailService.SelectedCircuitChanged -= OnSelectedCircuitChanged;
            NavigationManager.LocationChanged -= OnLocationChanged;
            FocusModeManager.StopFocusModeUpdate -= StopFocusModeUpdate;
            FocusModeManager.FocusModeUpdate -= FocusModeUpdate;
        }
    }
}
