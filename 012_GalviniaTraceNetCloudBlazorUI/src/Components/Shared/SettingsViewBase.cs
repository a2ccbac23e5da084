/*
 * Groups a list of configuration settings by category for display, and formats server timestamps
 * in the browser's time zone. The browser's minute offset is fetched once through JavaScript
 * interop at initialisation. Each parameter update empties the existing category lists, refills
 * them from Settings, drops the empty ones and sorts the rest.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class SettingsViewBase : ComponentBase
    {
        [Inject]
        IJSRuntime JsRuntime { get; set; }

        [Parameter]
        public NodeData SelectedItem { get; set; }
        [Parameter]
        public IList<ConfigurationSetting> Settings { get; set; }
        [Parameter]
        public EventCallback OnFocusModeOneShotSetting { get; set; }
        [Parameter] 
        public Dictionary<string, List<string>> ValidationErrors { get; set; } = new();

        /// <summary>
        /// Null until the interop call returns. A returned 300 becomes an offset of -5 hours.
        /// </summary>
        private TimeSpan? _userOffset = null;

        protected override async Task OnInitializedAsync()
        {
            if (!_userOffset.HasValue)
            {
                _userOffset = TimeSpan.FromMinutes(-1 * await JsRuntime.InvokeAsync<int>("blazorGetTimezoneOffset"));
                await InvokeAsync(StateHasChanged);
            }
        }

        protected void OneShotFocusMode()
        {
            // Raises the parent's callback without awaiting it.
            OnFocusModeOneShotSetting.InvokeAsync();
        }

        public Dictionary<string, SettingCategory> SettingCategories { get; set; } =
            new Dictionary<string, SettingCategory>();

        protected override void OnParametersSet()
        {
            // Emptying the lists instead of replacing the dictionary keeps category objects across
            // updates. Categories with no settings left are removed below.
            foreach (var keyValuePair in SettingCategories)
            {
                keyValuePair.Value.Settings.Clear();
            }

            foreach (var setting in Settings)
            {
                var key = setting.SettingCategory;
                if (!SettingCategories.ContainsKey(key))
                {
                    var category = new SettingCategory();
                    category.Settings.Add(setting);
                    SettingCategories.Add(key, category);
                }
                else
                {
                    SettingCategories[key].Settings.Add(setting);
                }

            }
            foreach (var (key, settingCategory) in SettingCategories)
            {
                if (settingCategory.Settings.Count == 0)
                {
                    SettingCategories.Remove(key);
                }
                else if (settingCategory.Settings.Count > 1)
                {
                    // Sorts in place by ascending DisplayOrder.
                    settingCategory.Settings.Sort((x, y) => x.DisplayOrder > y.DisplayOrder ? 1 : -1);
                }
            }
        }

        protected List<string> GetSettingValidationErrors(ConfigurationSetting setting)
        {
            // Errors are keyed by SettingType alone, so every index of a type shares one list. An
            // absent type gives a new empty list.
            if (!ValidationErrors.ContainsKey(setting.SettingType))
            {
                return new();
            }

            return ValidationErrors[setting.SettingType];
        }

        /// <summary>
        /// Uses the en-US general pattern after shifting to the user's offset, or the value's own
        /// offset if none is known yet.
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
    }
}
