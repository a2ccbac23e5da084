/*
 * On initialization, forces a full browser load of the database connection error page, with
 * ErrorMessage placed in the path.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class RedirectToDbConnectionError : ComponentBase
    {
        [Parameter]
        public string ErrorMessage { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }
        protected override void OnInitialized()
        {
            Navigation.NavigateTo($"/DatabaseConnectionError/{ErrorMessage}", true);
        }
    }
}
