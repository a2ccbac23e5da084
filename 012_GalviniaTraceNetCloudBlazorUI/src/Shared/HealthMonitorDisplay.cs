/*
 * Renders the server health dropdown. Its badge count is the number of active system alerts from
 * the injected health monitor service. Only signed-in users get a menu item, which links to the
 * health monitor page.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;

namespace Galvinia.TraceNetCloud.BlazorUI.Shared
{
    public class HealthMonitorDisplay : ComponentBase
    {
        [Inject]
        public IHealthMonitorService HealthMonitor { get; set; }

        /// <summary>
        /// Read during each render, so the badge shows the alert count at that moment and changes
        /// only when this component re-renders.
        /// </summary>
        private int Notifications => HealthMonitor.ActiveSystemAlertView.ActiveAlerts.Count;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<DropdownMenu>(0);
            __builder.AddComponentParameter(1, "Id", "healthMonitorButton");
            __builder.AddComponentParameter(2, "Title", "Server Health");
            __builder.AddComponentParameter(3, "MinWidth", "240px");
            __builder.AddComponentParameter(4, "Icon", "mdi mdi-heart-pulse");
            __builder.AddComponentParameter(5, "TotalNotificationCount", Notifications);
            __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // AuthorizeView relies on the cascading authentication state set up at the app
                // root. No NotAuthorized template is given, so anonymous users see an empty
                // dropdown.
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(7);
                __builder2.AddAttribute(8, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                 {
                     __builder3.OpenComponent<DropdownMenuItem>(9);
                     __builder3.AddComponentParameter(10, "Text", "HEALTH MONITOR");
                     __builder3.AddComponentParameter(11, "Route", "HealthMonitor");
                     __builder3.AddComponentParameter(12, "Icon", "mdi mdi-heart-pulse");
                     __builder3.AddComponentParameter(13, "IconColor", "bg-info");
                     __builder3.CloseComponent();
                 }
                 ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
