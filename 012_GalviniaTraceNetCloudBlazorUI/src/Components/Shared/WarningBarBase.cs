/*
 * Shows a warning bar whenever the alarms dashboard service reports locked-out circuits, and opens
 * a modal that lists them. The subscription is made at initialization. Every lock-out event turns
 * the bar on. When the modal closes, its bool result is passed to ToggleBarVisibility and sets
 * whether the bar stays visible.
 */
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class WarningBarBase : ComponentBase
	{
        public bool barVisible;

        [Inject]
        protected IAlarmsDashboardService AlarmsDashboardService { get; set; }

        [Inject]
        protected Blazor.ModalDialog.IModalDialogService ModalDialog { get; set; }

        public List<DashboardViewItem> LockedOutCircuits { get; set; }

        protected override void OnInitialized()
        {
            AlarmsDashboardService.CircuitsLockedOut += ToggleBarVisibilityEvent;
        }

		public void ToggleBarVisibilityEvent()
		{
            // Each lock-out event shows the bar, so a further event while it is visible keeps
            // it shown.
            ToggleBarVisibility(true);
		}

        public void ToggleBarVisibility(bool visible)
        {
            barVisible = visible;
            // Lock-out events come from the service, not from a UI event, so Blazor does not
            // re-render on its own without this call.
            StateHasChanged();
        }

        public async void OpenLockedOutCircuitsModal() 
        { 
            LockedOutCircuits = AlarmsDashboardService.LockedOutCircuits;
            // Names are HTML-encoded because they are joined into markup with <br>. For example,
            // "A<B" becomes "A&lt;B" and is not read as a tag.
            var names = LockedOutCircuits.Select(circuit => System.Net.WebUtility.HtmlEncode(circuit.CircuitName)).ToList();
            var innerHTML = string.Join("<br>", names);
            var title = "Recently changed Circuits:<br><br>" + innerHTML + "<br>";

            var options = new Blazor.ModalDialog.ModalDialogOptions
            {
                Style = "liquid-modal-dialog alarm-modal-body",
                BackgroundClickToClose = true,
                ShowCloseButton = true,
            };

            var parameters = new Blazor.ModalDialog.ModalDialogParameters()
            {
                { nameof(Modal.AlertModal.AlertMessage), title },
                { nameof(Modal.AlertModal.OnClose), EventCallback.Factory.Create<bool>(this, ToggleBarVisibility) },
            };
            await ModalDialog.ShowDialogAsync<Modal.AlertModal>("Circuit Lock Out Status", options, parameters);
        }
    }
}
