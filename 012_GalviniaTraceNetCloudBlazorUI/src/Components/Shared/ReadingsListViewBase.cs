/*
 * Groups a device's circuit readings by category for display, and formats server timestamps in the
 * browser's time zone. On first initialisation it asks the browser, through JavaScript interop,
 * for a minute offset and stores it. Every parameter update then rebuilds the groups in the
 * ReadingCategories dictionary, whose category objects persist from one update to the next.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class ReadingsListViewBase : ComponentBase
    {
        [Inject]
        IJSRuntime JsRuntime { get; set; }

        [Inject]
        protected IPanelDetailService PanelDetailService { get; set; }
        [Parameter]
        public NodeData SelectedItem { get; set; }
        [Parameter]
        public EventCallback<FocusModeParameters> OnToggleFocusMode { get; set; }
        [Parameter]
        public EventCallback OnFocusModeOneShot { get; set; }
        [Parameter]
        public Guid DeviceId { get; set; }
        [Parameter]
        public IList<CircuitReadingObject> Readings { get; set; }
        [Parameter]
        public List<CircuitDetailView> Circuits { get; set; }


        /// <summary>
        /// Null until the JavaScript call returns. Until then, timestamps are shown in the server
        /// value's own offset.
        /// </summary>
        private TimeSpan? _userOffset = null;

        protected bool Collapsed { get; set; }

        protected override async Task OnInitializedAsync()
        {
            if (!_userOffset.HasValue)
            {
                // The returned minute count is negated, so a result of 300 gives an offset of -5
                // hours.
                _userOffset = TimeSpan.FromMinutes(-1 * await JsRuntime.InvokeAsync<int>("blazorGetTimezoneOffset"));
                await InvokeAsync(StateHasChanged);
            }
        }

        protected override void OnParametersSet()
        {
            // The lists are emptied rather than the dictionary replaced, so existing category
            // objects are reused and only those left empty are dropped below.
            foreach (var keyValuePair in ReadingCategories)
            {
                keyValuePair.Value.Readings.Clear();
            }

            foreach (var reading in Readings)
            {
                var key = reading.ReadingCategory;
                if (!ReadingCategories.ContainsKey(key))
                {
                    var category = new ReadingCategory();
                    category.Readings.Add(reading);
                    ReadingCategories.Add(key, category);
                }
                else
                {
                    ReadingCategories[key].Readings.Add(reading);
                }

            }
            foreach (var (key, readingCategory) in ReadingCategories)
            {
                if (readingCategory.Readings.Count == 0)
                {
                    // A category whose readings are all missing from the new Readings list is
                    // removed.
                    ReadingCategories.Remove(key);
                }
                else if (readingCategory.Readings.Count > 1)
                {
                    // Readings are sorted by DisplayOrder, then ReadingType, then DeviceIndex into
                    // a copy, which is then written back into the same Readings collection
                    // instance.
                    var sorted = readingCategory.Readings.OrderBy(reading => reading.DisplayOrder).ThenBy(reading => reading.ReadingType).ThenBy(reading => reading.DeviceIndex).ToList();
                    readingCategory.Readings.Clear();
                    foreach (var sortedReading in sorted)
                    {
                        readingCategory.Readings.Add(sortedReading);
                    }
                }
            }
        }

        /// <summary>
        /// Formats with the en-US general pattern (short date and long time), after shifting to the
        /// user's offset when it is known.
        /// </summary>
        protected string GetUserDateTimeString(DateTimeOffset serverTime)
        {
            return _userOffset.HasValue
                ? serverTime.ToOffset(_userOffset.Value).DateTime.ToString(
                    "G",
                    System.Globalization.CultureInfo.CreateSpecificCulture("en-us"))
                : serverTime.DateTime.ToString(
                    "G",
                    System.Globalization.CultureInfo.CreateSpecificCulture("en-us"));
        }

        public Dictionary<string, ReadingCategory> ReadingCategories { get; set; } =
            new Dictionary<string, ReadingCategory>();
    }
}
