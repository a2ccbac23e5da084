/*
 * Renders the circuits pane for an alarm-management panel. Its header holds a sort button and a
 * sort-option drop-down. Its scrollable body shows a spinner until Circuits is set, then one card
 * for each circuit whose ShowInList is true. Each card shows the circuit number, a status icon,
 * the highlighted name, alarm counts or a disabled/no-alarm icon, the rounded reading with its
 * unit, and the process tag. The state (Circuits, SortOption, HeaderId, SelectedItemAlarmState)
 * and the helpers (ChangeSorting, NavigateToPanelDetail, IsCircuitHidden, HighlightText) are
 * inherited from PanelCircuitsPaneBase.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using AlarmState = Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms.EmbryxAlarmState;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Microsoft.AspNetCore.Components.Web;
using GenesisPaneHeader = Galvinia.TraceNetCloud.BlazorUI.Components.Shared.GenesisPaneHeader;
using GenesisPaneBody = Galvinia.TraceNetCloud.BlazorUI.Components.Shared.GenesisPaneBody;
using GenesisPane = Galvinia.TraceNetCloud.BlazorUI.Components.Shared.GenesisPane;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.AlarmManagement;

public class PanelCircuitsPane: PanelCircuitsPaneBase
{
    /// <summary>
    /// Sequence numbers are fixed per source position and rise in tree order so the renderer's diff
    /// can match elements between renders; they must not be computed at run time or reused. Every
    /// Open call needs its matching Close in the same order.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<GenesisPane>(0);
        __builder.AddComponentParameter(1, "Class", "alarm-management-pane");
        // Pane content is passed as RenderFragment attributes named ChildContent, and the nested
        // builders write into the same render tree.
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<GenesisPaneHeader>(3);
            __builder2.AddComponentParameter(4, "Background", "linear-gradient(#fdfdfd, #dcdfe4);");
            // The pane name is HeaderId followed by " Circuits", so "P1" gives "P1 Circuits".
            __builder2.AddComponentParameter(5, "PaneName", HeaderId+" Circuits");
            __builder2.AddComponentParameter(6, "PaneAlarmState", SelectedItemAlarmState);
            __builder2.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenElement(8, "div");
                __builder3.AddAttribute(9, "class", "d-flex m-auto justify-content-end");

                __builder3.OpenElement(10, "div");
                __builder3.AddAttribute(11, "class", "d-flex w-25 mx-4");
                __builder3.AddAttribute(12, "title", "Change Sort By");

                __builder3.OpenElement(13, "button");
                __builder3.AddAttribute(14, "class", "d-inline-block icon-append mdi mdi-sort");
                __builder3.AddAttribute(15, "style", "outline: none;");
                // Clicking the sort icon calls ChangeSorting, which is separate from picking an
                // option in the drop-down.
                __builder3.AddAttribute(16, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ChangeSorting));
                __builder3.CloseElement();
                // This whitespace keeps a gap between the inline button and select, as literal
                // HTML would.
                __builder3.AddMarkupContent(17, "\r\n                ");

                __builder3.OpenElement(18, "select");
                __builder3.AddAttribute(19, "class", "custom-select input-append");
                __builder3.AddAttribute(20, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(SortOption));
                // This is a two-way binding: the value is formatted from SortOption, and the
                // onchange binder converts the chosen option back into a PanelOverviewSortOption
                // and assigns it, which re-renders the pane.
                __builder3.AddAttribute(21, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<Galvinia.TraceNetCloud.BlazorUI.Enumerations.PanelOverviewSortOption>(this, __value => SortOption = __value, SortOption));
                // Tells the renderer that onchange updates the value attribute, so diffing does
                // not overwrite the browser's current selection.
                __builder3.SetUpdatesAttributeName("value");
                __builder3.OpenElement(22, "option");
                // Each option's value is an enum member, so the binder can convert the selection
                // back to that same member.
                __builder3.AddAttribute(23, "value", Galvinia.TraceNetCloud.BlazorUI.Enumerations.PanelOverviewSortOption.CircuitNumber);
                __builder3.AddContent(24, "Circuit Number");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(25, "\r\n                    ");
                __builder3.OpenElement(26, "option");
                __builder3.AddAttribute(27, "value", Galvinia.TraceNetCloud.BlazorUI.Enumerations.PanelOverviewSortOption.Name);
                __builder3.AddContent(28, "Name");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(29, "\r\n                    ");
                __builder3.OpenElement(30, "option");
                __builder3.AddAttribute(31, "value", Galvinia.TraceNetCloud.BlazorUI.Enumerations.PanelOverviewSortOption.Alarms);
                __builder3.AddContent(32, "Alarms");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(33, "\r\n                    ");
                __builder3.OpenElement(34, "option");
                __builder3.AddAttribute(35, "value", Galvinia.TraceNetCloud.BlazorUI.Enumerations.PanelOverviewSortOption.ProcessTag);
                __builder3.AddContent(36, "Process Tag");
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(37, "\r\n    ");
            __builder2.OpenComponent<GenesisPaneBody>(38);
            // Makes the body scrollable so a long circuit list scrolls inside the pane.
            __builder2.AddComponentParameter(39, "Scrollable", true);
            __builder2.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                // Null means the list is not loaded yet; an empty list renders an empty row
                // instead.
                if (Circuits == null)
                {
                    __builder3.AddMarkupContent(41, "<div class=\"loading-screen-container\" style=\"margin-top: 100px;\"><div class=\"spinner-border text-secondary\" role=\"status\"><span class=\"sr-only\">Loading...</span></div></div>");
                }
                else
                {
                    __builder3.OpenElement(42, "div");
                    __builder3.AddAttribute(43, "class", "row w-100 h-auto");

                    // Circuits whose ShowInList is false get no markup at all. Those for which
                    // IsCircuitHidden returns true are rendered with the hidden attribute, and
                    // Blazor omits that attribute when the value is false.
                    foreach (SiteOverviewCircuitView circuit in Circuits.Where(c => c.ShowInList))
                    {
                        __builder3.OpenElement(44, "div");
                        __builder3.AddAttribute(45, "class", "col-6");
                        __builder3.AddAttribute(46, "hidden", IsCircuitHidden(circuit));

                        __builder3.OpenElement(47, "div");
                        __builder3.AddAttribute(48, "class", "alarm-list w-100");
                        // Each foreach iteration has its own circuit variable, so every card's
                        // click handler navigates to its own circuit.
                        __builder3.AddAttribute(49, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => NavigateToPanelDetail(circuit)));
                        __builder3.AddAttribute(50, "style", "cursor: pointer;");

                        __builder3.OpenElement(51, "div");
                        __builder3.AddAttribute(52, "class", "row");

                        __builder3.OpenElement(53, "div");
                        __builder3.AddAttribute(54, "class", "col-2 col-lg-1 p-0");
                        // The column width grows by 9px per character of the number, so "12A"
                        // gives min-width: 27px.
                        __builder3.AddAttribute(55, "style", "min-width: " + (circuit.CircuitNumberDisplay.Length * 9) + "px");

                        __builder3.OpenElement(56, "span");
                        __builder3.AddAttribute(57, "style", "color: gray;");
                        __builder3.AddContent(58, circuit.CircuitNumberDisplay);
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(59, "\r\n                                ");
                        __builder3.OpenElement(60, "div");
                        __builder3.AddAttribute(61, "class", "alarm-list-name text-truncate col");

                        // At most one status icon shows, chosen in the order comm error, lock-out,
                        // forced on. Lock-out outranks a comm error, so a locked circuit with a
                        // comm error shows the lock.
                        if (circuit.CommError && !circuit.LockoutTagOut)
                        {
                            __builder3.AddMarkupContent(62, "<span class=\"mdi mdi-lan-disconnect text-danger pr-1\" title=\"Comm Error Reported\"></span>");
                        }
                        else if (circuit.LockoutTagOut)
                        {
                            __builder3.OpenElement(63, "span");
                            __builder3.AddAttribute(64, "class", "mdi mdi-lock pr-1");
                            // Icon sizes come from AlarmHelper per alarm state; the lock uses the
                            // Normal size and the forced-on icon uses the Active size.
                            __builder3.AddAttribute(65, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(AlarmState.Normal) + "; min-width:25px; margin-left: 2px;");
                            __builder3.AddAttribute(66, "title", "Locked/Tagged Out");
                            __builder3.CloseElement();
                        }
                        else if (circuit.IsForcedOn)
                        {
                            __builder3.OpenElement(67, "span");
                            __builder3.AddAttribute(68, "class", "mdi mdi-flash text-warning pr-1");
                            __builder3.AddAttribute(69, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(AlarmState.Active) + "; min-width:25px; margin-left: 2px;");
                            __builder3.AddAttribute(70, "title", "Forced On");
                            __builder3.CloseElement();
                        }
                        // HighlightText is applied to both the circuit name and the process tag.
                        __builder3.AddContent(71, HighlightText(circuit.CircuitName));
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(72, "\r\n                                ");
                        __builder3.OpenElement(73, "div");
                        __builder3.AddAttribute(74, "class", "col-3 col-lg-2 text-right p-0");

                        // The right column shows one of three things. Disabled or locked-out
                        // circuits get a muted minus icon that hides any counts, a check shows
                        // when all three alarm counts are zero, and otherwise the nonzero counts
                        // appear.
                        if (circuit.IsDisabled || circuit.LockoutTagOut)
                        {
                            __builder3.OpenElement(75, "div");
                            __builder3.AddAttribute(76, "class", "mdi mdi-minus-circle-outline ml-auto d-inline-block text-muted");
                            __builder3.AddAttribute(77, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(AlarmState.Normal) + "; min-width:25px; margin-left: -2px;");
                            __builder3.AddAttribute(78, "title", "Disabled");
                            __builder3.CloseElement();
                        }
                        else if (circuit.NumberOfActiveAlarms == 0 && circuit.NumberOfPendingAlarms == 0 && circuit.NumberOfAcknowledgedAlarms == 0)
                        {
                            __builder3.OpenElement(79, "div");
                            // Colour classes for each alarm state also come from AlarmHelper.
                            __builder3.AddAttribute(80, "class", "mdi mdi-checkbox-marked-circle ml-auto d-inline-block "+ AlarmHelper.GetAlarmStateColor(AlarmState.Normal));
                            __builder3.AddAttribute(81, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(AlarmState.Normal) + "; min-width:25px; margin-left: -2px;");
                            __builder3.AddAttribute(82, "title", "No Alarms");
                            __builder3.CloseElement();
                        }
                        else
                        {
                            // Counts render left to right as acknowledged, pending, then active.
                            // The first one shown gets ml-auto to push the group right, and later
                            // ones get ml-1 for spacing.
                            if (circuit.NumberOfAcknowledgedAlarms > 0)
                            {
                                __builder3.OpenElement(83, "div");
                                __builder3.AddAttribute(84, "class", "ml-auto d-inline-block");
                                __builder3.AddAttribute(85, "style", "line-height: 1; font-size: 14px");
                                __builder3.AddContent(86, circuit.NumberOfAcknowledgedAlarms);
                                __builder3.CloseElement();
                                __builder3.AddMarkupContent(87, "\r\n                                                ");
                                __builder3.OpenElement(88, "div");
                                __builder3.AddAttribute(89, "class", "mdi mdi-rhombus d-inline-block " + AlarmHelper.GetAlarmStateColor(AlarmState.Acknowledged));
                                __builder3.AddAttribute(90, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(AlarmState.Acknowledged) + "; min-width:25px; margin-left: -2px; outline: 2px");
                                __builder3.AddAttribute(91, "title", "Acknowledged Alarms");
                                __builder3.CloseElement();
                            }
                            if (circuit.NumberOfPendingAlarms > 0)
                            {
                                // With 0 acknowledged and 2 pending, this gives ml-auto; with 1
                                // acknowledged it gives ml-1.
                                var additionalClass =
                                    circuit.NumberOfAcknowledgedAlarms > 0
                                        ? "ml-1"
                                        : "ml-auto";

                                __builder3.OpenElement(92, "div");
                                __builder3.AddAttribute(93, "class", additionalClass + " d-inline-block");
                                __builder3.AddAttribute(94, "style", "line-height: 1; font-size: 14px ");
                                __builder3.AddContent(95, circuit.NumberOfPendingAlarms);
                                __builder3.CloseElement();
                                __builder3.AddMarkupContent(96, "\r\n                                                ");
                                __builder3.OpenElement(97, "div");
                                __builder3.AddAttribute(98, "class", "mdi mdi-clock-outline d-inline-block " + AlarmHelper.GetAlarmStateColor(AlarmState.Pending));
                                __builder3.AddAttribute(99, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(AlarmState.Pending) + "; min-width:25px; margin-left: -2px;");
                                __builder3.AddAttribute(100, "title", "Acknowledging Alarms");
                                __builder3.CloseElement();
                            }
                            if (circuit.NumberOfActiveAlarms > 0)
                            {
                                // With 0 acknowledged, 0 pending and 3 active, this gives ml-auto;
                                // any earlier nonzero count gives ml-1.
                                var additionalClass =
                                    (circuit.NumberOfAcknowledgedAlarms > 0) ||
                                    circuit.NumberOfPendingAlarms > 0
                                        ? "ml-1"
                                        : "ml-auto";

                                __builder3.OpenElement(101, "div");
                                __builder3.AddAttribute(102, "class", additionalClass + " d-inline-block");
                                __builder3.AddAttribute(103, "style", "line-height: 1; font-size: 14px ");
                                __builder3.AddContent(104, circuit.NumberOfActiveAlarms);
                                __builder3.CloseElement();
                                __builder3.AddMarkupContent(105, "\r\n                                                ");
                                __builder3.OpenElement(106, "div");
                                __builder3.AddAttribute(107, "class", "mdi mdi-alert-octagon d-inline-block " + AlarmHelper.GetAlarmStateColor(AlarmState.Active));
                                __builder3.AddAttribute(108, "style", "font-size: " + AlarmHelper.GetAlarmStateFontSize(AlarmState.Active) + "; min-width:25px; margin-left: -2px;");
                                __builder3.AddAttribute(109, "title", "Active Alarms");
                                __builder3.CloseElement();
                            }
                        }
                        // Closes the right-hand column and the inner row of the card.
                        __builder3.CloseElement();
                        __builder3.CloseElement();

                        // readingTempValue is reused for every circuit. When Value does not parse
                        // as a number in the current culture, TryParse sets it to 0, so the
                        // reading shows as 0.
                        decimal.TryParse(circuit.Value, out readingTempValue);
                        // "deg" becomes "°" (case-sensitive), "none" in any letter case is
                        // removed, and a null unit becomes empty. So "degC" gives "°C" and "NONE"
                        // gives "".
                        string? unit = circuit.Unit?.Replace("deg", "°").Replace("none", string.Empty,
                            StringComparison.InvariantCultureIgnoreCase) ?? string.Empty;

                        __builder3.OpenElement(110, "div");
                        __builder3.AddAttribute(111, "style", "float:right");
                        // Rounds to one decimal using the default to-even midpoint rule, so 21.25
                        // with "°C" shows "21.2°C" and 21.36 shows "21.4°C".
                        __builder3.AddContent(112, string.Format("{0}{1}", Math.Round(readingTempValue,1), unit));
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(113, "\r\n                            ");
                        __builder3.OpenElement(114, "div");
                        __builder3.AddAttribute(115, "class", "process-tag-name text-truncate row");
                        __builder3.AddAttribute(116, "style", "margin-left:40px");
                        // The full process tag goes in the title so a name cut off by
                        // text-truncate can still be read on hover.
                        __builder3.AddAttribute(117, "title", circuit.ProcessTagName);
                        __builder3.AddContent(118, HighlightText(circuit.ProcessTagName));
                        __builder3.CloseElement();
                        // Closes the alarm-list card and the col-6 wrapper opened for this
                        // circuit.
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }

                    // Closes the row that holds all the circuit cards.
                    __builder3.CloseElement();
                }
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
