/*
 * Renders a circuit's readings as stacked HTML blocks: an optional Overview category first, then a
 * focus-mode section, then the remaining categories, and an optional Other category last.
 * BuildRenderTree picks the layout for each category. RenderCategory draws a clickable collapsible
 * header and passes each row to RenderReading. IsAveragedReading decides which rows in
 * multi-reading categories get an average tag. Collapse state lives on each ReadingCategory
 * object, so it carries across re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class ReadingsListView : ReadingsListViewBase 
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "readings-view");
            // Overview is looked up by exact key, so when present it is drawn above the focus-mode
            // section whatever order the collection yields.
            if (ReadingCategories.TryGetValue("Overview", out var overviewCategory))
            {
                // Regions give each helper call its own sequence-number scope, which lets
                // RenderCategory and RenderReading restart their numbering at 0 without clashing
                // with this method's numbers.
                builder.OpenRegion(2);
                RenderCategory(builder, overviewCategory, "Overview", false);
                builder.CloseRegion();
            }
            builder.OpenComponent<FocusModeSection>(3);
            builder.AddComponentParameter(4, "DeviceId", DeviceId);
            // Both callbacks are bound to this component, so Blazor re-renders it after either
            // handler runs.
            builder.AddComponentParameter(5, "OnFocusModeOneShot", EventCallback.Factory.Create(this, OnFocusModeOneShot));
            builder.AddComponentParameter(6, "OnToggleFocusMode", EventCallback.Factory.Create<FocusModeParameters>(this, OnToggleFocusMode));
            builder.CloseComponent();
            // Overview and Other are drawn separately before and after this loop, so the filter
            // drops them here, matching in any letter case.
            foreach (var readingCategory in ReadingCategories.Where(c => c.Key.ToLower() != "other" && c.Key.ToLower() != "overview"))
            {
                // A category with exactly one reading is drawn as a plain row with no header or
                // toggle; zero or several readings go through RenderCategory with average marking
                // on.
                if (readingCategory.Value.Readings.Count == 1)
                {
                    var reading = readingCategory.Value.Readings.FirstOrDefault();
                    if (reading != null)
                    {
                        builder.OpenRegion(7);
                        RenderReading(builder, reading, "text-capitalize font-weight-bold", null);
                        builder.CloseRegion();
                    }
                }
                else
                {
                    builder.OpenRegion(8);
                    RenderCategory(builder, readingCategory.Value, readingCategory.Key, true);
                    builder.CloseRegion();
                }
            }
            if (ReadingCategories.TryGetValue("Other", out var otherCategory))
            {
                builder.OpenRegion(9);
                RenderCategory(builder, otherCategory, "Other", false);
                builder.CloseRegion();
            }
            builder.CloseElement();
        }

        private void RenderCategory(RenderTreeBuilder builder, ReadingCategory category, string title, bool markAverages)
        {
            // The state is read once so the icon and the click handler use the same value for this
            // render; a click flips Collapsed on the category object, and the component-bound
            // callback triggers the re-render that shows or hides the rows.
            var collapsed = category.Collapsed;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "reading-category");
            builder.OpenElement(2, "label");
            // mdi-rotate-90 turns the right-pointing arrow downward while the category is
            // expanded.
            builder.AddAttribute(3, "class", "setting-category-label mdi mdi-menu-right " + (collapsed ? "" : "mdi-rotate-90"));
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => category.Collapsed = !collapsed));
            builder.AddContent(5, title);
            builder.CloseElement();
            if (!category.Collapsed)
            {
                foreach (var reading in category.Readings)
                {
                    builder.OpenRegion(6);
                    // With average marking the label keeps its case and gets either the avg tag or
                    // an empty suffix; otherwise null is passed and no suffix is added.
                    if (markAverages)
                    {
                        RenderReading(builder, reading, "font-weight-bold", IsAveragedReading(category, reading) ? " (avg)" : "");
                    }
                    else
                    {
                        RenderReading(builder, reading, "text-capitalize font-weight-bold", null);
                    }
                    builder.CloseRegion();
                }
            }
            builder.CloseElement();
        }

        private void RenderReading(RenderTreeBuilder builder, CircuitReadingObject reading, string labelClass, string labelSuffix)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "reading");
            builder.OpenElement(2, "div");
            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", labelClass);
            builder.AddAttribute(5, "for", reading.ReadingType);
            builder.AddContent(6, reading.DisplayName);
            // Null skips the suffix; any other value, even an empty one, is appended after a
            // space.
            if (labelSuffix != null)
            {
                builder.AddContent(7, " " + labelSuffix);
            }
            builder.CloseElement();
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "font-italic");
            // DeviceIndex 0 or below shows nothing; DeviceIndex 2 shows (sensor 2).
            builder.AddContent(10, reading.DeviceIndex < 1 ? "" : $" (sensor {reading.DeviceIndex})");
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n");
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "float-right font-italic");
            builder.AddMarkupContent(14, "\r\nUpdated ");
            builder.AddContent(15, GetUserDateTimeString(reading.OccurredAt));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "pl-5");
            builder.OpenElement(19, "span");
            builder.AddContent(20, reading.Value);
            builder.CloseElement();
            // The unit span is left out when the unit is null, empty or whitespace.
            if (!string.IsNullOrWhiteSpace(reading.Unit))
            {
                builder.OpenElement(21, "span");
                builder.AddContent(22, reading.Unit);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n<hr class=\"my-1\">");
            builder.CloseElement();
        }

        private bool IsAveragedReading(ReadingCategory category, CircuitReadingObject reading)
        {
            // With fewer than two Temperature readings, no row in the category is marked.
            if (category.Readings.Count(x => x.ReadingType == "Temperature") <= 1)
            {
                return false;
            }
            // Otherwise a row is marked only if the circuit whose CircuitId equals DeviceId is an
            // ECM controller and the row's DeviceIndex is 0, whatever its ReadingType. For
            // example, Temperature rows at indices 0, 1 and 2 on an ECM circuit mark only index 0.
            // No matching circuit gives false.
            var circuit = Circuits.FirstOrDefault(x => x.CircuitId == DeviceId);
            return circuit != null && circuit.ControllerType == TraceNetCloud.Dalrevik.Enumerations.DeviceType.ECM && reading.DeviceIndex == 0;
        }
    }
}
