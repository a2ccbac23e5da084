/*
 * Draws one service as a full-width button with a status icon and display name, and opens a
 * HealthMonitorModal for it when clicked. A click calls OpenModal, which stores the current
 * Service in _serviceToOpen and sets DialogOpen. The modal then renders after the button with that
 * stored service. The modal's OnClose callback runs CloseModal, which clears DialogOpen so the
 * next render drops the modal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.Core.ValueObjects;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class ServiceHealthButton : ComponentBase
    {
        [Parameter]
        public ValueServiceStats Service { get; set; }
        public ValueServiceStats _serviceToOpen { get; set; }
        public bool DialogOpen { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "col-md-6 p-3");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenModal(Service)));
            builder.AddAttribute(3, "style", "width:100%; background: white; font-size: 20px; border:solid 1px #dee2e6; outline:none; transition: 0.4s;");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "service-state-image");
            builder.AddAttribute(6, "style", "float:left; padding: 0 10px;");
            // Stopped maps to service-off and OK to service-running. The five paused or pending
            // states map to service-pause. Any other text, null included, maps to service-pending.
            var image = Service.ServiceStatus switch
            {
                "Stopped" => "service-off",
                "OK" => "service-running",
                "ContinuePending" or "Paused" or "PausePending" or "StartPending" or "StopPending" => "service-pause",
                _ => "service-pending"
            };
            builder.AddMarkupContent(7, $"<img src=\"/images/{image}.png\" width=\"40\" height=\"40\">");
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n\t");
            builder.AddContent(9, Service.DisplayName);
            builder.CloseElement();
            if (DialogOpen)
            {
                builder.OpenComponent<HealthMonitorModal>(10);
                builder.AddComponentParameter(11, "Service", _serviceToOpen);
                builder.AddComponentParameter(12, "OnClose", EventCallback.Factory.Create<bool>(this, CloseModal));
                builder.CloseComponent();
            }
        }

        public void CloseModal(bool accepted)
        {
            DialogOpen = false;
            // StateHasChanged asks for a re-render so the modal leaves the tree.
            StateHasChanged();
        }
        public void OpenModal(ValueServiceStats service)
        {
            // The clicked service is held in _serviceToOpen, and the modal receives that value
            // even if the Service parameter later changes.
            _serviceToOpen = service; 
            DialogOpen = true;
            StateHasChanged();
        }
    }
}
