/*
 * Renders the account dropdown, whose contents depend on authentication. Signed-in users get an
 * account management link and a log out item, while anonymous users get a log in link. Both links
 * point into the Identity account area.
 */
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace Galvinia.TraceNetCloud.BlazorUI.Shared
{
    public class LoginDisplay : ComponentBase
    {
        public LoginDisplay()
        {
        }

        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The Id tells this dropdown apart from the health and network dropdowns, which pass
            // their own ids to the same DropdownMenu component.
            __builder.OpenComponent<DropdownMenu>(0);
            __builder.AddComponentParameter(1, "Id", "accountButton");
            __builder.AddComponentParameter(2, "Title", "Account");
            __builder.AddComponentParameter(3, "MinWidth", "240px");
            __builder.AddComponentParameter(4, "Icon", "mdi mdi-account");
            __builder.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(6);
                // Authorized and NotAuthorized are alternative templates of one AuthorizeView, so
                // exactly one branch renders. The choice comes from the cascading authentication
                // state supplied at the app root.
                __builder2.AddAttribute(7, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                 {
                     __builder3.OpenComponent<DropdownMenuItem>(8);
                     __builder3.AddComponentParameter(9, "Text", "ACCOUNT MANAGEMENT");
                     __builder3.AddComponentParameter(10, "Route", "Identity/Account/Manage");
                     __builder3.AddComponentParameter(11, "Icon", "mdi mdi-account-edit");
                     __builder3.AddComponentParameter(12, "IconColor", "bg-info");
                     __builder3.CloseComponent();
                     // Literal whitespace placed between the two menu items in the rendered
                     // output.
                     __builder3.AddMarkupContent(13, "\r\n            ");
                     // Log out is its own component rather than a DropdownMenuItem, and it takes
                     // no Route parameter.
                     __builder3.OpenComponent<LogoutDropdownMenuItem>(14);
                     __builder3.AddComponentParameter(15, "Text", "LOG OUT");
                     __builder3.AddComponentParameter(16, "Icon", "mdi mdi-logout");
                     __builder3.AddComponentParameter(17, "IconColor", "bg-danger");
                     __builder3.CloseComponent();
                 }
                 ));
                // Anonymous users see only the log in item; its secondary icon color sets it apart
                // from the info-colored items shown when signed in.
                __builder2.AddAttribute(18, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder3) =>
                 {
                     __builder3.OpenComponent<DropdownMenuItem>(19);
                     __builder3.AddComponentParameter(20, "Text", "LOG IN");
                     __builder3.AddComponentParameter(21, "Route", "Identity/Account/Login");
                     __builder3.AddComponentParameter(22, "Icon", "mdi mdi-login");
                     __builder3.AddComponentParameter(23, "IconColor", "bg-secondary");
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
