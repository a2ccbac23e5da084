/*
 * Renders the panel detail page for a route carrying a panel id string and a selected circuit id
 * string, and turns off warning 1591 for the undocumented override. Inside one row div it stacks a
 * panel overview, a circuit overview and three secondary panes. The ids, the circuit list,
 * RightPane and the handlers are not declared here and come from PanelDetailBase; this render tree
 * only passes them along.
 */
#pragma warning disable 1591

namespace Galvinia.TraceNetCloud.BlazorUI.Pages
{
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;
    using Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail.PanelOverview;
    using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
    using Galvinia.TraceNetCloud.BlazorUI.Models;
    using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

    /// <summary>Defines the <see cref="PanelDetail" /> page, which shows a panel overview, the selected circuit and its secondary panes.</summary>
    [Authorize(Policy = "CanAccessMonitoring")]
    [Route("/panel/{PanelIdString}/circuit/{SelectedCircuitIdString}")]
    public class PanelDetail : PanelDetailBase
    {
        /// <summary>
        /// The sequence numbers 0 to 29 are fixed literals in source order. Blazor's diff matches
        /// frames by them, so they must stay the same across renders, and any added frame needs a
        /// number not used elsewhere in this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row panel-detail-view");

            builder.OpenComponent<PanelOverview>(2);
            builder.AddComponentParameter(3, "PanelId", PanelId);
            builder.AddComponentParameter(4, "SelectedCircuitId", SelectedCircuitId);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n\r\n    ");

            builder.OpenComponent<CircuitOverview>(6);
            builder.AddComponentParameter(7, "SelectedCircuitId", SelectedCircuitId);
            builder.AddComponentParameter(8, "CircuitNavigated", EventCallback.Factory.Create<NavigationOption>(this, OnCircuitNavigated));
            builder.AddComponentParameter(9, "SelectedPane", RightPane);
            // This binds the pane by hand: the pane chosen in CircuitOverview is stored in
            // RightPane. The callback is created with this page as receiver, so the page handles
            // the event and its next render recomputes the three Selected flags below.
            builder.AddComponentParameter(10, "SelectedPaneChanged", EventCallback.Factory.Create<NavigationOption>(this, value => RightPane = value));
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\r\n\r\n    ");

            builder.OpenComponent<CircuitDetails>(12);
            // For example, when RightPane is NavigationOption.Notes, CircuitDetails and Isometrics
            // get false and Notes gets true. All three panes are rendered each time and differ
            // only by this flag.
            builder.AddComponentParameter(13, "Selected", RightPane == NavigationOption.CircuitDetails);
            builder.AddComponentParameter(14, "Class", "secondary-pane");
            builder.AddComponentParameter(15, "DeviceId", SelectedCircuitId);
            builder.AddComponentParameter(16, "OnToggleFocusMode", EventCallback.Factory.Create<FocusModeParameters>(this, ToggleFocusMode));
            builder.AddComponentParameter(17, "OnFocusModeOneShot", EventCallback.Factory.Create(this, FocusModeOneShot));
            builder.AddComponentParameter(18, "OnFocusModeOneShotSetting", EventCallback.Factory.Create(this, FocusModeOneShotSetting));
            // Circuits must hold a List<CircuitDetailView> or null at run time, or this cast
            // throws during rendering.
            builder.AddComponentParameter(19, "Circuits", (List<CircuitDetailView>)Circuits);
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\r\n\r\n    ");

            builder.OpenComponent<Isometrics>(21);
            builder.AddComponentParameter(22, "Selected", RightPane == NavigationOption.Isometrics);
            builder.AddComponentParameter(23, "Class", "secondary-pane");
            builder.AddComponentParameter(24, "CircuitId", SelectedCircuitId);
            builder.CloseComponent();
            builder.AddMarkupContent(25, "\r\n\r\n    ");

            builder.OpenComponent<Notes>(26);
            builder.AddComponentParameter(27, "Selected", RightPane == NavigationOption.Notes);
            builder.AddComponentParameter(28, "Class", "secondary-pane");
            builder.AddComponentParameter(29, "CircuitId", SelectedCircuitId);
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
