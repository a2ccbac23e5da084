/*
 * Renders the network dropdown, which holds a single link to network management for signed-in
 * users. No NotAuthorized template is supplied, so anonymous users get an empty dropdown.
 */
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace Galvinia.TraceNetCloud.BlazorUI.Shared
{
    public class NetworkDisplay : ComponentBase
    {
        public NetworkDisplay()
        {
        }

        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Unlike the health dropdown, this one passes no TotalNotificationCount, so that
            // parameter keeps DropdownMenu's own default.
            __builder.OpenComponent<DropdownMenu>(0);
            __builder.AddComponentParameter(1, "Id", "networkButton");
            __builder.AddComponentParameter(2, "Title", "Network");
            __builder.AddComponentParameter(3, "MinWidth", "240px");
            __builder.AddComponentParameter(4, "Icon", "mdi mdi-lan-pending");
            __builder.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(6);
                // The authentication state passed as context is ignored; only whether the user is
                // authorized matters here.
                __builder2.AddAttribute(7, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                 {
                     __builder3.OpenComponent<DropdownMenuItem>(8);
                     __builder3.AddComponentParameter(9, "Text", "NETWORK MANAGEMENT");
                     __builder3.AddComponentParameter(10, "Route", "/NetworkManagement");
                     __builder3.AddComponentParameter(11, "Icon", "mdi mdi-lan-pending");
                     __builder3.AddComponentParameter(12, "IconColor", "bg-info");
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
