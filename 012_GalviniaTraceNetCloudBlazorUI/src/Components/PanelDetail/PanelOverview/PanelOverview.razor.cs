/*
 * Renders the panel overview as a pane with four parts in order: a header carrying the panel name
 * and alarm state, an optional loading or error indicator, the circuit list view, and an empty
 * footer. The filter and sort header inside the pane header reports changes to base-class
 * handlers. The list view receives its filter, sort option, loading status, error message and
 * reload action from base-class state. Each render stores the list view instance in the
 * PanelOverviewListView property.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail.PanelOverview;

public class PanelOverview : PanelOverviewBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The integer arguments are renderer sequence numbers; each must stay fixed to its source
        // position so diffing matches frames between renders.
        __builder.OpenComponent<GenesisPane>(0);
        __builder.AddComponentParameter(1, "Class", "secondary-pane white");
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<GenesisPaneHeader>(3);
            __builder2.AddComponentParameter(4, "PaneName", PanelName);
            __builder2.AddComponentParameter(5, "PaneAlarmState", PanelOverviewAlarmState);
            __builder2.AddComponentParameter(6, "Background", "linear-gradient(#fdfdfd, #dcdfe4);");
            __builder2.AddAttribute(7, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<PanelOverviewHeader>(8);
                // A new sort option goes to SelectFirstOfFilteredCircuitsList, while typed filter
                // text goes to OnPanelOverviewFilterChanged.
                __builder3.AddComponentParameter(9, "FilterOptionChanged", EventCallback.Factory.Create<PanelOverviewSortOption>(this, SelectFirstOfFilteredCircuitsList));
                __builder3.AddComponentParameter(10, "PanelOverviewFilterChanged", EventCallback.Factory.Create<string>(this, OnPanelOverviewFilterChanged));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            // The indicator appears for every status other than Loaded, but the list view below is
            // rendered in all cases, so both are present while loading or after an error.
            if (LoadingStatus != LoadingStatus.Loaded)
            {
                __builder2.OpenComponent<Shared.Loading>(11);
                __builder2.AddComponentParameter(12, "LoadingStatus", LoadingStatus);
                __builder2.AddComponentParameter(13, "ErrorMessage", ErrorMessage);
                __builder2.AddComponentParameter(14, "ReloadData", (Action)(ReloadData));
                __builder2.CloseComponent();
            }

            __builder2.OpenComponent<PanelOverviewListView>(15);
            __builder2.AddComponentParameter(16, "LoadingStatus", LoadingStatus);
            __builder2.AddComponentParameter(17, "ErrorMessage", ErrorMessage);
            __builder2.AddComponentParameter(18, "PanelOverviewFilter", PanelOverviewFilter);
            __builder2.AddComponentParameter(19, "SortOption", SortOption);
            __builder2.AddComponentParameter(20, "ReloadData", (Action)(ReloadData));
            // The captured reference is reassigned whenever the list view component instance is
            // created.
            __builder2.AddComponentReferenceCapture(21, (__value) => this.PanelOverviewListView = (PanelOverviewListView)__value);
            __builder2.CloseComponent();


            __builder2.AddMarkupContent(22, "\r\n\r\n    ");
            __builder2.OpenComponent<GenesisPaneFooter>(23);
            __builder2.AddComponentParameter(24, "Class", "empty-footer");
            __builder2.CloseComponent();
        }

        ));
        __builder.CloseComponent();
    }
}
