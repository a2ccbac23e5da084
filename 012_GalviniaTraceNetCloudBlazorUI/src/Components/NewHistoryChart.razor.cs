/*
 * Renders the circuit history charting page by writing its render tree directly: a settings card
 * on the left and a chart column on the right, inside one Bootstrap row. The card's inputs read
 * their state from fields inherited from NewHistoryChartBase (date range, circuit lists and
 * selections, RTDs, display flags, loading state). Each input's change handler passes the new
 * value back to one of that base's update methods. The Apply button calls ChartSet and the
 * Download button calls DownloadGraph. The chart column shows a spinner while loading and holds
 * two empty divs with fixed ids that this code never fills itself.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Components
{
    using MatBlazor;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
    using Galvinia.TraceNetCloud.BlazorUI.Models;
    using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

    using BlazorInputFile;

    /// <summary>
    /// Blazor binds the {CircuitParameter} segment to a parameter property named CircuitParameter,
    /// which this class inherits because it declares none itself.
    /// </summary>
    [Route("/charting/{CircuitParameter}")]
    public class NewHistoryChart : NewHistoryChartBase
    {
        /// <summary>
        /// The same pattern formats the bound dates and parses them back, so the text in the
        /// datetime-local inputs round-trips exactly. Under invariant culture, a time of 8:05 is
        /// always written with the suffix T08:05:00, whatever the current culture is.
        /// </summary>
        private const string DateFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// The sequence numbers are fixed literals, one per source position, so the renderer can
        /// match frames between renders. Inside the loops every iteration reuses the same numbers
        /// and no keys are set, so items are matched by position: reordering circuits or RTDs
        /// updates the existing elements in place rather than moving them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The nesting is container, then row, then settings column, then collapsible panel,
            // then card. Every OpenElement below must be balanced by a CloseElement in reverse
            // order, or the tree is malformed.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-12 col-md-4 col-lg-3");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "collapse show");
            builder.AddAttribute(8, "id", "settingsPanel");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "card card-body options-chart-chart");
            // The card fills the viewport height as a flex column, so the scrolling list in the
            // middle takes the remaining space and the buttons below it stay visible.
            builder.AddAttribute(11, "style", "height: 100vh; display: flex; flex-direction: column;");

            builder.OpenElement(12, "div");
            // Pinned to the card's top-right corner; clicking the icon calls ShowGraphHelp.
            builder.AddAttribute(13, "style", "position: absolute; top: 10px; right: 10px;");
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "mdi mdi-help-circle-outline");
            builder.AddAttribute(16, "style", "font-size: 24px; z-index:999");
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowGraphHelp()));
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(18, "\r\n                    ");
            builder.OpenElement(19, "h3");
            // panelName is added as text content rather than markup, so any markup characters in
            // it are escaped.
            builder.AddContent(20, panelName);
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n                    ");

            builder.OpenElement(22, "div");
            // This div grows to fill the card and scrolls on its own. It is closed before the
            // buttons, which keeps Download and Apply out of the scrolled area.
            builder.AddAttribute(23, "style", "overflow-y: auto; flex-grow: 1;");

            // Date range
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "select-card");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "form-group");
            builder.AddMarkupContent(28, "<label for=\"startDate\">Start Date</label>\r\n                                ");
            builder.OpenElement(29, "input");
            builder.AddAttribute(30, "type", "datetime-local");
            builder.AddAttribute(31, "id", "startDate");
            builder.AddAttribute(32, "class", "form-control form-control-sm");
            // FormatValue turns the DateTimeOffset into DateFormat text. The binder on the next
            // line parses changed text with the same format and culture, and its handler only
            // assigns the result to startDate.
            builder.AddAttribute(33, "value", BindConverter.FormatValue(startDate, DateFormat, CultureInfo.InvariantCulture));
            builder.AddAttribute(34, "onchange", EventCallback.Factory.CreateBinder(this, (DateTimeOffset value) => startDate = value, startDate, DateFormat, CultureInfo.InvariantCulture));
            // Marks value as the attribute this onchange updates, so the next render does not
            // overwrite the user's entry with a stale value.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(35, "\r\n                            ");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "form-group mt-2");
            builder.AddMarkupContent(38, "<label for=\"endDate\">End Date</label>\r\n                                ");
            builder.OpenElement(39, "input");
            builder.AddAttribute(40, "type", "datetime-local");
            builder.AddAttribute(41, "id", "endDate");
            builder.AddAttribute(42, "class", "form-control form-control-sm");
            builder.AddAttribute(43, "value", BindConverter.FormatValue(endDate, DateFormat, CultureInfo.InvariantCulture));
            // Bound the same way as the start date; nothing here requires the end date to follow
            // the start date.
            builder.AddAttribute(44, "onchange", EventCallback.Factory.CreateBinder(this, (DateTimeOffset value) => endDate = value, endDate, DateFormat, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Main circuit
            builder.AddMarkupContent(45, "\r\n                        ");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "select-card");
            builder.AddMarkupContent(48, "<h6><u>Main Circuit</u></h6>");
            // One radio button per circuit. The shared name "mainCircuit" makes the browser keep
            // only one checked, and checked is recomputed from selectedCircuitId on every render.
            foreach (KeyValuePair<Guid, string> circuit in circuits)
            {
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "form-check");
                builder.OpenElement(51, "input");
                builder.AddAttribute(52, "class", "form-check-input");
                builder.AddAttribute(53, "type", "radio");
                // The id embeds the circuit Guid, so each label's for attribute points at its own
                // input.
                builder.AddAttribute(54, "id", $"mainCircuit{circuit.Key}");
                builder.AddAttribute(55, "name", "mainCircuit");
                builder.AddAttribute(56, "checked", circuit.Key == selectedCircuitId);
                builder.AddAttribute(57, "value", circuit.Value);
                // A foreach variable is fresh on each iteration, so each handler captures its own
                // circuit key. The event args are ignored and only the key is passed on.
                builder.AddAttribute(58, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => UpdateMainCircuit(circuit.Key)));
                builder.CloseElement();
                builder.AddMarkupContent(59, "\r\n                                    ");
                builder.OpenElement(60, "label");
                builder.AddAttribute(61, "class", "form-check-label");
                builder.AddAttribute(62, "for", $"mainCircuit{circuit.Key}");
                builder.AddContent(63, circuit.Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Visualizations
            builder.AddMarkupContent(64, "\r\n                        ");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "select-card");
            builder.AddMarkupContent(67, "<h6><u>Visualizations</u></h6>");
            // The four visualization names are fixed here and also serve as the keys looked up in
            // optionsChecked, whose indexer throws if any of them is missing.
            foreach (string option in new[] { "HighTrip", "High", "Maintain", "Low" })
            {
                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "form-check");
                builder.OpenElement(70, "input");
                builder.AddAttribute(71, "class", "form-check-input");
                builder.AddAttribute(72, "type", "checkbox");
                // Ids are the lowercased names; for example, HighTrip gives hightripOption, and
                // the label's for attribute uses the same expression.
                builder.AddAttribute(73, "id", option.ToLower() + "Option");
                builder.AddAttribute(74, "checked", optionsChecked[option]);
                // The checkbox change delivers a boolean, which is unboxed here and passed with
                // the option name to UpdateOptions.
                builder.AddAttribute(75, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => UpdateOptions(option, (bool)e.Value)));
                builder.CloseElement();
                builder.AddMarkupContent(76, "\r\n                                    ");
                builder.OpenElement(77, "label");
                builder.AddAttribute(78, "class", "form-check-label");
                builder.AddAttribute(79, "for", option.ToLower() + "Option");
                builder.AddContent(80, option);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Additional circuits
            builder.AddMarkupContent(81, "\r\n                        ");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "select-card");
            builder.AddMarkupContent(84, "<h6><u>Additional Circuits</u></h6>");
            foreach (KeyValuePair<Guid, string> circuit in circuits)
            {
                builder.OpenElement(85, "div");
                builder.AddAttribute(86, "class", "form-check");
                builder.OpenElement(87, "input");
                builder.AddAttribute(88, "class", "form-check-input");
                builder.AddAttribute(89, "type", "checkbox");
                builder.AddAttribute(90, "id", $"additionalCircuit{circuit.Key}");
                // The circuit chosen as main is disabled in this list, so it cannot also be
                // toggled as an additional circuit here. Its checked state still comes from
                // selectedCircuits.
                builder.AddAttribute(91, "disabled", circuit.Key == selectedCircuitId);
                builder.AddAttribute(92, "checked", selectedCircuits.Contains(circuit.Key));
                // A null change value is treated as unchecked before UpdateAdditional is called.
                builder.AddAttribute(93, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => UpdateAdditional(circuit.Key, (bool?)e.Value ?? false)));
                builder.CloseElement();
                builder.AddMarkupContent(94, "\r\n                                    ");
                builder.OpenElement(95, "label");
                builder.AddAttribute(96, "class", "form-check-label");
                builder.AddAttribute(97, "for", $"additionalCircuit{circuit.Key}");
                builder.AddContent(98, circuit.Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // RTDs
            builder.AddMarkupContent(99, "\r\n                        ");
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "select-card");
            builder.AddMarkupContent(102, "<h6><u>Select RTD's</u></h6>");
            // The null-conditional yields null when availableRtds is null, and null > 0 is false,
            // so both a null list and an empty list fall through to the "No RTD's" label.
            if (availableRtds?.Count > 0)
            {
                foreach (int rtd in availableRtds)
                {
                    builder.OpenElement(103, "div");
                    builder.AddAttribute(104, "class", "form-check");
                    builder.OpenElement(105, "input");
                    builder.AddAttribute(106, "class", "form-check-input");
                    builder.AddAttribute(107, "type", "checkbox");
                    builder.AddAttribute(108, "id", $"rtd{rtd}");
                    builder.AddAttribute(109, "checked", selectedRtds.Contains(rtd));
                    // Same pattern as the additional circuits: a null value counts as unchecked,
                    // and each handler captures its own RTD number.
                    builder.AddAttribute(110, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => UpdateSelectedRtds(rtd, (bool?)e.Value ?? false)));
                    builder.CloseElement();
                    builder.AddMarkupContent(111, "\r\n                                        ");
                    builder.OpenElement(112, "label");
                    builder.AddAttribute(113, "class", "form-check-label");
                    builder.AddAttribute(114, "for", $"rtd{rtd}");
                    builder.AddContent(115, "RTD ");
                    // Added as a separate text frame after "RTD ", so RTD number 3 reads "RTD 3".
                    builder.AddContent(116, rtd);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            else
            {
                builder.AddMarkupContent(117, "<label>No RTD's on Circuit</label>");
            }
            builder.CloseElement();

            // Options
            builder.AddMarkupContent(118, "\r\n                        ");
            builder.OpenElement(119, "div");
            builder.AddAttribute(120, "class", "select-card");
            builder.AddMarkupContent(121, "<h6><u>Options</u></h6>\r\n                            ");
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "form-check");
            builder.OpenElement(124, "input");
            builder.AddAttribute(125, "class", "form-check-input");
            builder.AddAttribute(126, "type", "checkbox");
            // showShadedArea, showPoints and showMainPoints each drive one checkbox in this group,
            // and each is written back through its own update method on change.
            builder.AddAttribute(127, "checked", showShadedArea);
            builder.AddAttribute(128, "id", "showAreaCheckbox");
            builder.AddAttribute(129, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => UpdateShowShaded((bool)e.Value)));
            builder.CloseElement();
            builder.AddMarkupContent(130, "\r\n                                ");
            builder.AddMarkupContent(131, "<label class=\"form-check-label\" for=\"showAreaCheckbox\">Show Shaded Area</label>");
            builder.CloseElement();
            builder.AddMarkupContent(132, "\r\n                            ");
            builder.OpenElement(133, "div");
            builder.AddAttribute(134, "class", "form-check");
            builder.OpenElement(135, "input");
            builder.AddAttribute(136, "class", "form-check-input");
            builder.AddAttribute(137, "type", "checkbox");
            builder.AddAttribute(138, "checked", showPoints);
            builder.AddAttribute(139, "id", "showCircles");
            builder.AddAttribute(140, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => UpdateShowPointCircles((bool)e.Value)));
            builder.CloseElement();
            builder.AddMarkupContent(141, "\r\n                                ");
            builder.AddMarkupContent(142, "<label class=\"form-check-label\" for=\"showCircles\">Show Setpoint Circles</label>");
            builder.CloseElement();
            builder.AddMarkupContent(143, "\r\n                            ");
            builder.OpenElement(144, "div");
            builder.AddAttribute(145, "class", "form-check");
            builder.OpenElement(146, "input");
            builder.AddAttribute(147, "class", "form-check-input");
            builder.AddAttribute(148, "type", "checkbox");
            builder.AddAttribute(149, "checked", showMainPoints);
            builder.AddAttribute(150, "id", "showMainCircles");
            builder.AddAttribute(151, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => UpdateShowMainPointCircles((bool)e.Value)));
            builder.CloseElement();
            builder.AddMarkupContent(152, "\r\n                                ");
            builder.AddMarkupContent(153, "<label class=\"form-check-label\" for=\"showMainCircles\">Show Circuit Circles</label>");
            builder.CloseElement();
            builder.CloseElement();
            // Closes the scrolling div; the buttons that follow sit below it, inside the card.
            builder.CloseElement();

            // Buttons
            builder.AddMarkupContent(154, "\r\n                    ");
            builder.OpenElement(155, "div");
            builder.AddAttribute(156, "class", "mt-3");
            builder.OpenElement(157, "button");
            builder.AddAttribute(158, "class", "btn btn-secondary");
            // DownloadGraph is passed as a method group, while Apply wraps ChartSet in a lambda.
            builder.AddAttribute(159, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadGraph));
            builder.AddContent(160, "Download");
            builder.CloseElement();
            builder.AddMarkupContent(161, "\r\n                        ");
            builder.OpenElement(162, "button");
            builder.AddAttribute(163, "class", "btn btn-warning");
            builder.AddAttribute(164, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChartSet()));
            builder.AddContent(165, "Apply");
            builder.CloseElement();
            builder.CloseElement();
            // These three closes end the card, the collapsible panel and the settings column, in
            // that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Charts
            builder.AddMarkupContent(166, "\r\n\r\n        \r\n        ");
            // The chart column shares the row with the settings column at each breakpoint: 8 plus
            // 4 on medium screens, 9 plus 3 on large ones.
            builder.OpenElement(167, "div");
            builder.AddAttribute(168, "class", "col-12 col-md-8 col-lg-9");
            builder.AddAttribute(169, "style", "background-color:white; border-radius: 5px;");
            builder.OpenElement(170, "div");
            builder.AddAttribute(171, "class", "row justify-content-center align-items-center");
            builder.AddAttribute(172, "style", "min-height: 300px;");
            // While loading, a large indeterminate MatProgressCircle is added above the chart
            // container.
            if (loading)
            {
                builder.OpenElement(173, "div");
                builder.AddAttribute(174, "class", "d-flex justify-content-center align-items-center");
                builder.AddAttribute(175, "style", "width: 100%; height: 100%;");
                builder.OpenComponent<MatProgressCircle>(176);
                builder.AddComponentParameter(177, "Indeterminate", true);
                builder.AddComponentParameter(178, "Size", MatProgressCircleSize.Large);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.OpenElement(179, "div");
            builder.AddAttribute(180, "class", "col-12");
            // The first chart's container is hidden with visibility instead of being left out, so
            // the element with id newTempHistoryChart stays in the page and keeps its layout while
            // loading. The second chart's container below is never hidden.
            builder.AddAttribute(181, "style", "border-bottom: 1px solid black; visibility: " + (loading ? "hidden" : "visible"));
            // Added as fixed raw markup, so the empty target div is the same frame on every render
            // and diffing leaves it untouched.
            builder.AddMarkupContent(182, "<div id=\"newTempHistoryChart\"></div>");
            builder.CloseElement();
            builder.AddMarkupContent(183, "\r\n                ");
            builder.AddMarkupContent(184, "<div class=\"col-12 mt-2\"><div id=\"newCurrentHistoryChart\"></div></div>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
