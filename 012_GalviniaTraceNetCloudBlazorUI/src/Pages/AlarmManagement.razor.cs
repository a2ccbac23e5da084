/*
 * Renders the alarm overview page by building its Blazor render tree by hand: a search box, a left
 * pane that lists panels or process tags with alarm-count badges, and a right pane that shows the
 * circuits of the current selection. All page state (Filter, ListType, SortOption, Location, Site,
 * the selections and the lists) lives in the inherited base. The inputs here write back into that
 * state through binders and event callbacks, and Blazor then re-renders. BuildRenderTree hands the
 * left pane a fragment, BuildPaneContent, which nests the header and body fragments. The body
 * picks rows by ListType and Filter, and each row's counts are turned into badges by
 * BuildCountBadge.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Caching.Memory;
using Galvinia.TraceNetCloud.BlazorUI.Components.AlarmManagement;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using NavigationManager = Microsoft.AspNetCore.Components.NavigationManager;

namespace Galvinia.TraceNetCloud.BlazorUI.Pages
{
    /// <summary>
    /// The page is served at the site root and at a path with one extra segment, and only to users
    /// who satisfy the monitoring policy.
    /// </summary>
    [Authorize(Policy = AuthorizationPolicyNames.CanAccessMonitoring)]
    [Route("/")]
    [Route("/{location}")]
    public class AlarmManagement : AlarmManagementBase
    {
        /// <summary>
        /// Layout is an outer row holding a search row, then a row with the list pane and the
        /// circuits pane; each OpenElement/OpenComponent must be matched by its Close call in the
        /// same nesting order, or the tree is malformed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "index row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row h-auto justify-content-start");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex w-25");
            builder.AddAttribute(6, "style", "margin: 0 12px 6px 12px; position: relative;");
            builder.AddMarkupContent(7, "<span class=\"icon-append mdi mdi-magnify\"></span>");
            builder.OpenElement(8, "input");
            builder.AddAttribute(9, "type", "search");
            builder.AddAttribute(10, "id", "searchInput");
            builder.AddAttribute(11, "class", "form-control d-inline-flex input-append");
            // With ListType ProcessTag this yields "Search by Circuit Name...", otherwise "Search
            // by Panel Name or Circuit Name...", matching what the body filters on for each list
            // type.
            builder.AddAttribute(12, "placeholder", "Search by " + (ListType == AlarmListType.ProcessTag ? "" : "Panel Name or ") + "Circuit Name...");
            builder.AddAttribute(13, "aria-label", "Filter");
            builder.AddAttribute(14, "aria-describedby", "basic-addon1");
            builder.AddAttribute(15, "value", BindConverter.FormatValue(Filter));
            // Binding to oninput rather than onchange updates Filter on every keystroke, so the
            // lists narrow while typing; SetUpdatesAttributeName tells the renderer this handler
            // owns the value attribute so the DOM value stays in step with Filter.
            builder.AddAttribute(16, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => Filter = value, Filter));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row");

            builder.OpenComponent<GenesisPane>(19);
            builder.AddComponentParameter(20, "Class", "col-5 alarm-management-pane");
            // The method group is cast to RenderFragment so the pane renders BuildPaneContent as
            // its child content, evaluated with this component's current state.
            builder.AddComponentParameter(21, "ChildContent", (RenderFragment)BuildPaneContent);
            builder.CloseComponent();

            // The circuits pane receives ListType and Filter as well as the circuits, so it can
            // show the same list type and search text that the left pane uses.
            builder.OpenComponent<PanelCircuitsPane>(22);
            // Whichever selection matches the current list type supplies the header. It may still
            // be null while loading, so its Name is read null-safely.
            builder.AddComponentParameter(23, "HeaderId", ListType == AlarmListType.ProcessTag ? SelectedProcessTag?.Name : SelectedPanel?.Name);
            builder.AddComponentParameter(24, "SelectedItemAlarmState", SelectedItemAlarmState);
            builder.AddComponentParameter(25, "Circuits", Circuits);
            builder.AddComponentParameter(26, "ListType", ListType);
            builder.AddComponentParameter(27, "Filter", Filter);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The pane header's title and alarm-state styling follow the list type and the site-wide
        /// alarm state; the scrollable body holds the row list.
        /// </summary>
        private void BuildPaneContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GenesisPaneHeader>(0);
            builder.AddComponentParameter(1, "PaneName", ListType == AlarmListType.ProcessTag ? "Process Tags" : "Panels");
            builder.AddComponentParameter(2, "Background", "linear-gradient(#fdfdfd, #dcdfe4);");
            builder.AddComponentParameter(3, "PaneAlarmState", SiteAlarmState);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildPaneHeaderContent);
            builder.CloseComponent();

            builder.OpenComponent<GenesisPaneBody>(5);
            builder.AddComponentParameter(6, "Scrollable", true);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)BuildPaneBodyContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three controls side by side: a location picker, a list-type picker and a
        /// sort-order picker, each with a leading icon.
        /// </summary>
        private void BuildPaneHeaderContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex");
            builder.AddAttribute(2, "style", "margin: 12px 12px 8px 12px;");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex");
            builder.AddAttribute(5, "style", "margin-right: 5px; width: 100%;");
            builder.AddAttribute(6, "title", "Change Location");
            builder.AddMarkupContent(7, "<span class=\"icon-append mdi mdi-map-marker\"></span>");
            builder.OpenElement(8, "select");
            builder.AddAttribute(9, "class", "custom-select input-append");
            // The location select is not two-way bound; selection is driven by marking the option
            // whose text equals Location, and changes go through ChangeLocation.
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeLocation));
            builder.OpenElement(11, "option");
            // "All" is always offered first and is selected when Location is exactly "All", so it
            // also serves as the choice shown before Site has loaded.
            builder.AddAttribute(12, "selected", Location == "All");
            builder.AddContent(13, "All");
            builder.CloseElement();
            if (Site != null)
            {
                // Sorting before Distinct keeps the result ordered, since Distinct keeps first
                // occurrences in input order; panels at locations B, A, B give the options A, B.
                foreach (var location in Site.Panels.OrderBy(p => p.Location).Select(p => p.Location).Distinct())
                {
                    builder.OpenElement(14, "option");
                    builder.AddAttribute(15, "selected", Location == location);
                    builder.AddContent(16, location);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "d-flex");
            builder.AddAttribute(19, "title", "Change Sort");
            builder.AddAttribute(20, "style", "margin-right: 5px;");
            // A sort button is emitted in front of both pickers; each one calls ChangeSorting.
            BuildSortButton(builder);
            builder.OpenElement(21, "select");
            builder.AddAttribute(22, "class", "custom-select input-append");
            builder.AddAttribute(23, "style", "width: max-content;");
            // Options carry the enum values as their value text, so the binder can convert the
            // selected text back into an AlarmListType; adding a list type needs a matching
            // BuildOption call below.
            builder.AddAttribute(24, "value", BindConverter.FormatValue(ListType));
            builder.AddAttribute(25, "onchange", EventCallback.Factory.CreateBinder<AlarmListType>(this, value => ListType = value, ListType));
            builder.SetUpdatesAttributeName("value");
            BuildOption(builder, AlarmListType.Panel, "Panel");
            BuildOption(builder, AlarmListType.ProcessTag, "Process Tag");
            BuildOption(builder, AlarmListType.LOTO, "LOTO");
            BuildOption(builder, AlarmListType.ForcedOn, "Forced On");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "d-flex");
            builder.AddAttribute(28, "title", "Change Sort");
            BuildSortButton(builder);
            builder.OpenElement(29, "select");
            builder.AddAttribute(30, "class", "custom-select input-append");
            builder.AddAttribute(31, "style", "width: max-content;");
            // Same binding pattern as the list-type select, here for the sort order, with Name and
            // Alarm as the only offered values.
            builder.AddAttribute(32, "value", BindConverter.FormatValue(SortOption));
            builder.AddAttribute(33, "onchange", EventCallback.Factory.CreateBinder<AlarmListSortOption>(this, value => SortOption = value, SortOption));
            builder.SetUpdatesAttributeName("value");
            BuildOption(builder, AlarmListSortOption.Name, "Name");
            BuildOption(builder, AlarmListSortOption.Alarm, "Alarm");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// A bare button that reuses the sort icon class; clicking it invokes ChangeSorting.
        /// </summary>
        private void BuildSortButton(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "icon-append mdi mdi-sort");
            builder.AddAttribute(2, "style", "outline: none;");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeSorting));
            builder.CloseElement();
        }

        /// <summary>
        /// Takes the value as object so one helper serves both enum pickers; the value's text form
        /// becomes the option value the binders parse.
        /// </summary>
        private static void BuildOption(RenderTreeBuilder builder, object value, string text)
        {
            builder.OpenElement(0, "option");
            builder.AddAttribute(1, "value", value);
            builder.AddContent(2, text);
            builder.CloseElement();
        }

        /// <summary>
        /// Shows a spinner until Site is set, then rows for whichever list type is active; each
        /// branch also needs a selection, because the row builders read the selected item's Name.
        /// </summary>
        private void BuildPaneBodyContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column");
            if (Site == null)
            {
                builder.AddMarkupContent(2, "<div class=\"loading-screen-container\" style=\"margin-top: 100px;\"><div class=\"spinner-border text-secondary\" role=\"status\"><span class=\"sr-only\">Loading...</span></div></div>");
            }
            else
            {
                if (ListType == AlarmListType.Panel && SelectedPanel != null)
                {
                    // Panel rows are kept when the panel name or any circuit name contains the
                    // filter text.
                    foreach (var panel in Panels.Where(PanelMatchesFilter))
                    {
                        // Only circuits not locked out, not disabled and shown in the list count
                        // as active; with circuits A normal, B forced on, C disabled and shown, D
                        // locked out, activeCircuits is A and B, forcedOnCount is 1 and
                        // disabledCount is 1.
                        var activeCircuits = panel.Circuits.Where(c => !c.LockoutTagOut && !c.IsDisabled && c.ShowInList).ToList();
                        var forcedOnCount = activeCircuits.Count(c => c.IsForcedOn);
                        var disabledCount = panel.Circuits.Count(c => c.IsDisabled && c.ShowInList);
                        BuildPanelRow(builder, panel, disabledCount, forcedOnCount);
                    }
                }
                if (ListType == AlarmListType.LOTO && SelectedPanel != null)
                {
                    foreach (var panel in Panels.Where(PanelMatchesFilter))
                    {
                        // The LOTO list counts disabled circuits whether shown in the list or not,
                        // and passes null so no forced-on badge appears.
                        BuildPanelRow(builder, panel, panel.Circuits.Count(c => c.IsDisabled), null);
                    }
                }
                if (ListType == AlarmListType.ForcedOn && SelectedPanel != null)
                {
                    foreach (var panel in Panels.Where(PanelMatchesFilter))
                    {
                        // The forced-on list builds the same rows as the LOTO list: disabled count
                        // over all circuits and no forced-on badge.
                        BuildPanelRow(builder, panel, panel.Circuits.Count(c => c.IsDisabled), null);
                    }
                }
                if (ListType == AlarmListType.ProcessTag && SelectedProcessTag != null)
                {
                    // Process tags have no name match here; a tag is kept only when one of its
                    // circuits' names contains the filter text.
                    foreach (var processTag in ProcessTags.Where(t => AnyCircuitMatchesFilter(t.Circuits)))
                    {
                        BuildProcessTagRow(builder, processTag);
                    }
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The match ignores case by lowering both sides; an empty Filter matches every name, since
        /// any string contains the empty string.
        /// </summary>
        private bool PanelMatchesFilter(SiteOverviewPanelView panel)
        {
            return panel.Name.ToLower().Contains(Filter.ToLower()) || AnyCircuitMatchesFilter(panel.Circuits);
        }

        private bool AnyCircuitMatchesFilter(IEnumerable<SiteOverviewCircuitView> circuits)
        {
            return circuits.Any(o => o.CircuitName.ToLower().Contains(Filter.ToLower()));
        }

        /// <summary>
        /// A null forcedOnCount suppresses the forced-on badge entirely, while a zero value simply
        /// renders nothing through BuildCountBadge.
        /// </summary>
        private void BuildPanelRow(RenderTreeBuilder builder, SiteOverviewPanelView panel, int disabledCount, int? forcedOnCount)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alarm-list");
            // Clicking anywhere on the row calls ShowCircuitList for this panel, which feeds the
            // circuits pane.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCircuitList(panel)));
            // The selected row is shaded by comparing names, so two panels with the same name
            // would both be shaded.
            builder.AddAttribute(3, "style", "cursor: pointer; background: " + (SelectedPanel.Name == panel.Name ? "#e6e6e6" : "") + ";");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "align-items-center justify-content-between d-inline-flex text-center w-100");
            builder.AddAttribute(6, "style", "height: 30px; line-height: 30px;");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "alarm-list-name text-truncate");
            if (panel.CommError)
            {
                builder.AddMarkupContent(9, "<span class=\"mdi mdi-lan-disconnect text-danger pr-1\"></span>");
            }
            // The name passes through HighlightText, so search matches can be marked inside the
            // row.
            builder.AddContent(10, HighlightText(panel.Name));
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-inline-flex align-items-center");
            // The all-normal mark needs zero active, pending and acknowledged alarms and at least
            // one circuit not disabled; a panel with 4 circuits and disabledCount 4 shows no mark.
            if (panel.NumActive == 0 && panel.NumPending == 0 && panel.NumAcknowledged == 0 && disabledCount != panel.Circuits.Count)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "mdi mdi-checkbox-marked-circle " + AlarmHelper.GetAlarmStateColor(EmbryxAlarmState.Normal));
                builder.AddAttribute(15, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Normal) + "; width: 25px; margin-left: -2px; margin-left: -2px;");
                builder.AddAttribute(16, "title", "All Circuits Normal");
                builder.CloseElement();
            }
            // Badges follow a fixed order: acknowledged, pending, active, forced on, disabled,
            // lockout, then the panel's own forced-on total; each is skipped when its count is
            // zero.
            BuildCountBadge(builder, panel.NumAcknowledged,
                "mdi mdi-rhombus " + AlarmHelper.GetAlarmStateColor(EmbryxAlarmState.Acknowledged),
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Acknowledged) + "; width: 25px; margin-left: -2px; outline: 2px",
                panel.NumAcknowledged + " Acknowledged Circuit Alarms");
            BuildCountBadge(builder, panel.NumPending,
                "mdi mdi-clock-outline " + AlarmHelper.GetAlarmStateColor(EmbryxAlarmState.Pending),
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Pending) + "; width: 25px; margin-left: -2px;",
                panel.NumPending + " Acknowledging or Clearing Circuit Alarms");
            BuildCountBadge(builder, panel.NumActive,
                "mdi mdi-alert-octagon " + AlarmHelper.GetAlarmStateColor(EmbryxAlarmState.Active),
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Active) + "; width: 25px; margin-left: -2px;",
                panel.NumActive + " Active Circuit Alarms");
            if (forcedOnCount.HasValue)
            {
                BuildCountBadge(builder, forcedOnCount.Value,
                    "mdi mdi-flash text-warning",
                    "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Active) + "; width:25px; margin-left: -2px;",
                    forcedOnCount.Value + " Forced On Circuits");
            }
            BuildCountBadge(builder, disabledCount,
                "mdi mdi-minus-circle-outline text-muted",
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Normal) + "; width:25px; margin-left: -2px;",
                disabledCount + " Disabled Circuits");
            BuildCountBadge(builder, panel.NumLockoutTagOut,
                "mdi mdi-lock text-muted",
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Active) + "; width: 25px; margin-left: -2px;",
                panel.NumLockoutTagOut + " Active Circuit Alarms");
            BuildCountBadge(builder, panel.NumForcedOn,
                IconClassHelper.GetPowerStateClass(CircuitPowerStateSetting.ForcedOn, false),
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Active) + "; width: 25px; margin-left: -2px;",
                panel.NumForcedOn + " Circuits Forced On");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "mdi mdi-launch");
            builder.AddAttribute(19, "style", "font-size: 20px;");
            // The launch icon sits inside the row and sets no stopPropagation, so its click also
            // bubbles to the row's handler that opens the circuit list.
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToPanelDetail(panel.PanelId)));
            builder.AddAttribute(21, "title", "View " + panel.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Unlike panel rows, process-tag counts are derived here from the circuits rather than
        /// passed in, and ShowInList is not consulted.
        /// </summary>
        private void BuildProcessTagRow(RenderTreeBuilder builder, ProcessTag processTag)
        {
            var activeCircuits = processTag.Circuits.Where(c => !c.LockoutTagOut && !c.IsDisabled).ToList();
            // Pending is a sum of per-circuit pending alarms over active circuits, not a count of
            // circuits: pending values 2 and 1 on active circuits plus 3 on a locked-out one give
            // 3.
            var pendingCount = activeCircuits.Sum(o => o.NumberOfPendingAlarms);
            var forcedOnCount = activeCircuits.Count(c => c.IsForcedOn);
            var disabledCount = processTag.Circuits.Count(c => c.IsDisabled);
            var lockoutCount = processTag.Circuits.Count(c => c.LockoutTagOut);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alarm-list");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCircuitList(processTag)));
            builder.AddAttribute(3, "style", "cursor: pointer; background: " + (SelectedProcessTag.Name == processTag.Name ? "#e6e6e6" : "") + ";");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "align-items-center justify-content-between d-inline-flex text-center w-100");
            builder.AddAttribute(6, "style", "height: 30px; line-height: 30px;");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "alarm-list-name text-truncate");
            builder.AddContent(9, HighlightText(processTag.Name));
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-inline-flex align-items-center");
            // Adds a further condition over panel rows: the mark is also hidden when every circuit
            // is locked out.
            if (processTag.NumActive == 0 && pendingCount == 0 && processTag.NumAcknowledged == 0 && disabledCount != processTag.Circuits.Count && lockoutCount != processTag.Circuits.Count)
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "mdi mdi-circle " + AlarmHelper.GetAlarmStateColor(EmbryxAlarmState.Normal));
                builder.AddAttribute(14, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Normal) + "; width: 25px; margin-left: -2px;");
                builder.AddAttribute(15, "title", "All Circuits Normal");
                builder.CloseElement();
            }
            BuildCountBadge(builder, processTag.NumAcknowledged,
                "mdi mdi-circle " + AlarmHelper.GetAlarmStateColor(EmbryxAlarmState.Acknowledged),
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Acknowledged) + "; min-width: 25px; margin-left: -2px;",
                processTag.NumAcknowledged + " Acknowledged Circuit Alarms");
            // Uses the derived pendingCount rather than a tag-level total, so pending alarms on
            // locked-out or disabled circuits are left out.
            BuildCountBadge(builder, pendingCount,
                "mdi mdi-clock-outline " + AlarmHelper.GetAlarmStateColor(EmbryxAlarmState.Pending),
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Pending) + "; min-width: 25px; margin-left: -2px;",
                pendingCount + " Acknowledging Circuit Alarms");
            BuildCountBadge(builder, processTag.NumActive,
                "mdi mdi-circle " + AlarmHelper.GetAlarmStateColor(EmbryxAlarmState.Active),
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Active) + "; min-width: 25px; margin-left: -2px;",
                processTag.NumActive + " Active Circuit Alarms");
            BuildCountBadge(builder, forcedOnCount,
                "mdi mdi-flash text-warning",
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Active) + "; width:25px; margin-left: -2px;",
                forcedOnCount + " Forced On Circuits");
            BuildCountBadge(builder, disabledCount,
                "mdi mdi-circle text-muted",
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Normal) + "; width:25px; margin-left: -2px;",
                disabledCount + " Disabled Circuits");
            BuildCountBadge(builder, lockoutCount,
                "mdi mdi-lock text-muted",
                "font-size: " + AlarmHelper.GetAlarmStateFontSize(EmbryxAlarmState.Normal) + "; width:25px; margin-left: -2px;",
                lockoutCount + " Disabled Circuits");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Zero or negative counts emit nothing, so callers can pass any count without their own
        /// checks; otherwise the number is followed by its icon.
        /// </summary>
        private static void BuildCountBadge(RenderTreeBuilder builder, int count, string iconClass, string iconStyle, string title)
        {
            if (count <= 0)
            {
                return;
            }

            // The sequence numbers here are fixed literals, so the renderer can match each badge's
            // number and icon frames between renders when counts change.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "line-height: 1; font-size: 14px");
            builder.AddContent(2, count);
            builder.CloseElement();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", iconClass);
            builder.AddAttribute(5, "style", iconStyle);
            builder.AddAttribute(6, "title", title);
            builder.CloseElement();
        }
    }
}
