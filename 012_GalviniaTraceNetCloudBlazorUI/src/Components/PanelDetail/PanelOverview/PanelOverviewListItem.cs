/*
 * Renders one circuit entry of the panel overview list. An eye icon comes first when the circuit's
 * focus mode is active, followed by a fixed-height, pointer-cursor div whose id comes from the
 * circuit id. Circuit is not declared here and is read from the inherited base.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail.PanelOverview
{
    public class PanelOverviewListItem : PanelOverviewListItemBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Circuit.FocusModeActive)
            {
                builder.AddMarkupContent(0, "<span class=\"mdi mdi-eye btn-lg\"></span>");
            }

            builder.OpenElement(1, "div");
            // The id "circuit-" plus the circuit id is distinct from the list view's wrapper id,
            // which ends in "-container".
            builder.AddAttribute(2, "id", "circuit-" + Circuit.CircuitId.ToString());
            builder.AddAttribute(3, "style", "cursor: pointer; height: 150px");
            builder.CloseElement();
        }
    }
}
