/*
 * Code-behind for a loading indicator that shows a LoadingStatus and an error message. It lets the
 * user retry through the parent's ReloadData delegate.
 */
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class Loading : ComponentBase
    {
        [Parameter]
        public LoadingStatus LoadingStatus { get; set; }

        [Parameter]
        public string ErrorMessage { get; set; }

        [Parameter]
        public Action ReloadData { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // Queues a re-render on the component's dispatcher each time the parent sets its
            // parameters.
            await InvokeAsync(StateHasChanged);
        }

        private void LoadData()
        {
            ReloadData.Invoke();
        }
    }
}
