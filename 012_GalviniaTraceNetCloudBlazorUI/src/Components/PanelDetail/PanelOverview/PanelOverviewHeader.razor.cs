/*
 * Builds the panel overview header by hand: a search box and a sort select. The filter text is
 * bound to PanelOverviewFilter through oninput and sent to the parent on each keyup. Picking a
 * sort option parses it into PanelOverviewSortOption, passes it to the parent, clears the filter
 * and sends the empty filter as well. The search placeholder follows the current sort option.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail.PanelOverview
{
    public class PanelOverviewHeader : ComponentBase
    {
        [Parameter]
        public EventCallback<string> PanelOverviewFilterChanged { get; set; }

        [Parameter]
        public EventCallback<PanelOverviewSortOption> FilterOptionChanged { get; set; }

        [Parameter]
        public string PanelOverviewFilter { get; set; }

        protected PanelOverviewSortOption SortOption { get; set; }

        /// <summary>
        /// Each sequence number marks a fixed position in the tree, and the renderer's diff matches
        /// frames by them. They must stay constant literals for a given element across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex");
            builder.AddAttribute(2, "style", "margin: 12px 12px 8px 12px;");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex flex-grow-1");
            builder.AddAttribute(5, "style", "margin-right: 6px;");
            builder.AddMarkupContent(6, "<div class=\"d-inline-block icon-append mdi mdi-magnify\"></div>");
            builder.OpenElement(7, "input");
            builder.AddAttribute(8, "type", "search");
            builder.AddAttribute(9, "class", "form-control d-inline-flex input-append");
            builder.AddAttribute(10, "placeholder", GetFilterPlaceholder());
            builder.AddAttribute(11, "aria-label", "Filter");
            builder.AddAttribute(12, "aria-describedby", "basic-addon1");
            // In the browser, input fires before keyup, so by the time OnInput runs the oninput
            // binder has already stored the new text.
            builder.AddAttribute(13, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnInput));
            // The value, the oninput binder and SetUpdatesAttributeName together form a two-way
            // binding that tells the renderer the browser itself changes "value".
            builder.AddAttribute(14, "value", BindConverter.FormatValue(PanelOverviewFilter));
            builder.AddAttribute(15, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => PanelOverviewFilter = value, PanelOverviewFilter));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "d-flex");
            builder.AddAttribute(19, "style");
            builder.AddMarkupContent(20, "<div class=\"d-inline-block icon-append mdi mdi-sort\"></div>");
            builder.OpenElement(21, "select");
            builder.AddAttribute(22, "class", "custom-select input-append");
            builder.AddAttribute(23, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSortOptionChanged));

            builder.OpenElement(24, "option");
            // Circuit Number starts out selected in the markup.
            builder.AddAttribute(25, "selected");
            // OnSortOptionChanged parses the chosen value back with Enum.Parse, which accepts
            // either a member name or its numeric value.
            builder.AddAttribute(26, "value", PanelOverviewSortOption.CircuitNumber);
            builder.AddContent(27, "Circuit Number");
            builder.CloseElement();

            builder.OpenElement(29, "option");
            builder.AddAttribute(30, "value", PanelOverviewSortOption.Alarms);
            builder.AddContent(31, "Alarms");
            builder.CloseElement();

            builder.OpenElement(33, "option");
            builder.AddAttribute(34, "value", PanelOverviewSortOption.ProcessTag);
            builder.AddContent(35, "Process Tag");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void OnInput()
        {
            // Not awaited, so the parent's handler runs without blocking the keyup handler.
            _ = PanelOverviewFilterChanged.InvokeAsync(PanelOverviewFilter);
        }

        private void ChangeSortOption(PanelOverviewSortOption option)
        {
            _ = FilterOptionChanged.InvokeAsync(option);
        }

        protected async Task OnSortOptionChanged(ChangeEventArgs e)
        {
            // Enum.Parse throws when the value is neither a member name nor a number.
            SortOption = System.Enum.Parse<PanelOverviewSortOption>(e.Value.ToString());
            ChangeSortOption(SortOption);
            // The filter is cleared after each sort change, so the parent hears twice: first the
            // new sort option, then an empty filter.
            PanelOverviewFilter = string.Empty;
            await PanelOverviewFilterChanged.InvokeAsync(PanelOverviewFilter);
        }

        protected string GetFilterPlaceholder()
        {
            string result = "Filter by ";
            // Sorting by circuit number filters by name. Otherwise the enum member name is used as
            // written, so Alarms gives "Filter by Alarms..." and ProcessTag gives "Filter by
            // ProcessTag...".
            result += SortOption != PanelOverviewSortOption.CircuitNumber ? SortOption.ToString() : "Name";
            return result + "...";
        }
    }
}
