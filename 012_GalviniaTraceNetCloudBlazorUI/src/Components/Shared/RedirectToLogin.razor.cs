/*
 * On initialization, sends the browser to the relative Identity/Account/Login path with forceLoad,
 * so the server, not client routing, serves it.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class RedirectToLogin : ComponentBase
    {
        [Inject]
        private NavigationManager Navigation { get; set; }
        protected override void OnInitialized()
        {
            Navigation.NavigateTo("Identity/Account/Login", true);
        }
    }
}
