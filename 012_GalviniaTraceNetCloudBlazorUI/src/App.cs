/*
 * Root component: wraps routing in a cascading authentication state so every descendant can read
 * the current user, then lets the Router match the URL against routable components in the Program
 * assembly. A matched route renders through AuthorizeRouteView with MainLayout as the default
 * layout, and the Unauthorized page replaces it when authorization fails. An unmatched URL renders
 * a fixed message inside MainLayout.
 */
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI
{
    public class App : ComponentBase
    {
        [Inject]
        private IPendingSettingManager pendingSettingManager { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // CascadingAuthenticationState must enclose the Router so that AuthorizeRouteView and
            // any AuthorizeView below it receive the authentication state as a cascading value.
            // The integers passed to each builder call are sequence numbers the renderer uses to
            // diff successive render trees, so each call site keeps a fixed one.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Authorization.CascadingAuthenticationState>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.Routing.Router>(2);
                // Only components declared in the assembly that holds Program are scanned for
                // route templates, so pages in other assemblies are not matched.
                __builder2.AddComponentParameter(3, "AppAssembly", (global::System.Object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Reflection.Assembly>(typeof(global::Galvinia.TraceNetCloud.BlazorUI.Program).Assembly)));
                __builder2.AddAttribute(4, "Found", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.RouteData>)((routeData) => (__builder3) =>
                 {
                     __builder3.OpenComponent<Microsoft.AspNetCore.Components.Authorization.AuthorizeRouteView>(5);
                     __builder3.AddComponentParameter(6, "RouteData", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.RouteData>(routeData));
                     __builder3.AddComponentParameter(7, "DefaultLayout", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Type>(typeof(global::Galvinia.TraceNetCloud.BlazorUI.Shared.MainLayout)));
                     // Rendered in place of the page when the current user does not meet the
                     // route's authorization requirements; the context parameter is not used.
                     __builder3.AddAttribute(8, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder4) =>
                     {
                         __builder4.OpenComponent<global::Galvinia.TraceNetCloud.BlazorUI.Pages.Unauthorized>(9);
                         __builder4.CloseComponent();
                     }
                     ));
                     __builder3.CloseComponent();
                 }
                 ));
                __builder2.AddAttribute(10, "NotFound", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<Microsoft.AspNetCore.Components.LayoutView>(11);
                    __builder3.AddComponentParameter(12, "Layout", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Type>(typeof(global::Galvinia.TraceNetCloud.BlazorUI.Shared.MainLayout)));
                    __builder3.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddMarkupContent(14, "<p>Sorry, there\'s nothing at this address.</p>");
                    }
                    ));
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
