/*
 * Renders the scrollable circuit list inside a GenesisPaneBody. Each circuit with ShowInList set
 * gets a keyed container div wrapping a PanelOverviewListItem. The container's grey background and
 * the item's IsSelectedCircuit both follow SelectedCircuitId. Visibility comes from
 * IsPanelOverviewListItemHidden, and clicking a container passes its circuit to
 * ChangeSelectedCircuit.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail.PanelOverview
{
    public class PanelOverviewListView : PanelOverviewListViewBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GenesisPaneBody>(0);
            builder.AddComponentParameter(1, "Scrollable", true);
            // The list is passed as the pane's ChildContent fragment and is built with that
            // fragment's own builder.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(listBuilder =>
            {
                listBuilder.OpenElement(3, "div");
                listBuilder.AddAttribute(4, "id", "circuit-list");

                // Circuits with ShowInList false produce no markup at all, while hidden ones stay
                // in the DOM with the hidden attribute set.
                foreach (CircuitDetailView circuit in Circuits.Where(c => c.ShowInList))
                {
                    listBuilder.OpenElement(5, "div");
                    // Keying by CircuitId lets the diff keep each circuit's element and component
                    // when the order changes, for example after a sort. Keys must be unique within
                    // this list.
                    listBuilder.SetKey(circuit.CircuitId);
                    listBuilder.AddAttribute(6, "id", "circuit-" + circuit.CircuitId.ToString() + "-container");
                    listBuilder.AddAttribute(7, "style", "border-bottom: solid; border-width: 1px; border-color: darkgray; background:" + (circuit.CircuitId == SelectedCircuitId ? "#e9e9e9" : "transparent"));
                    listBuilder.AddAttribute(8, "hidden", IsPanelOverviewListItemHidden(circuit));
                    // foreach gives each iteration its own circuit variable, so every click
                    // handler selects its own circuit.
                    listBuilder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangeSelectedCircuit(circuit)));

                    listBuilder.OpenComponent<PanelOverviewListItem>(10);
                    listBuilder.AddComponentParameter(11, "Circuit", circuit);
                    listBuilder.AddComponentParameter(12, "PanelOverviewFilter", PanelOverviewFilter);
                    listBuilder.AddComponentParameter(13, "IsSelectedCircuit", circuit.CircuitId == SelectedCircuitId);
                    listBuilder.CloseComponent();

                    listBuilder.CloseElement();
                }

                listBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
