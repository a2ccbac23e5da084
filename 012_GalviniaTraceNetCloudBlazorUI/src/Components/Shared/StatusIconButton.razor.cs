/*
 * Renders a single status icon whose CSS classes and tooltip follow Status, and whose click runs
 * OnRefreshAction.
 */
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class StatusIconButton : ComponentBase
    {
        [Parameter]
        public NetworkItemStatus Status { get; set; }

        [Parameter]
        public Action OnRefreshAction { get; set; }

        [Parameter]
        public string Name { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "status-icon-button");

            __builder.OpenElement(2, "span");
            __builder.AddAttribute(3, "class", GetIconClass());
            // The click handler is attached whatever the status, including statuses whose class
            // list contains disabled.
            __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnRefreshAction));
            __builder.AddAttribute(5, "title", GetTitle());
            __builder.CloseElement();

            __builder.CloseElement();
        }

        protected string GetIconClass()
        {
            // Active and Failed show pointer-style reload icons, Moved shows a disabled home-group
            // icon, and Pending or any other value falls through to a small spinner.
            return Status switch
            {
                NetworkItemStatus.Active => "mdi mdi-reload text-info pointer vertical-text-top",
                NetworkItemStatus.Failed => "mdi mdi-reload-alert text-danger pointer vertical-text-top",
                NetworkItemStatus.Moved => "mdi mdi-home-group text-info vertical-text-top disabled",
                _ => "spinner-border spinner-border-sm text-info disabled",
            };
        }

        protected string GetTitle()
        {
            // Active takes the default text; for example, Name "Panel" with status Failed gives
            // "Panel failed to load. Click to refresh". A null Name concatenates as empty, leaving
            // only the fixed text.
            return Status switch
            {
                NetworkItemStatus.Pending => Name + " configuration is pending",
                NetworkItemStatus.Failed => Name + " failed to load. Click to refresh",
                NetworkItemStatus.Moved => Name + " move is pending.",
                _ => "Click to refresh " + Name + ".",
            };
        }
    }
}
