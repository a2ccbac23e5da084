/*
 * Renders one configuration setting as a labelled Bootstrap-style form row, either as a select
 * when the setting has options, as four sensor checkboxes when its display type is
 * "ControlSensorsMap", or as a text input otherwise. The setting's value lives in the Setting
 * parameter as a string. Edits are written back there and then reported through UpdateSetting. For
 * the checkbox form, OnInitializedAsync parses the stored string into AvailableRtds once, and each
 * toggle rebuilds the string from those flags through RtdMap. Validation messages are kept in the
 * ValidationErrors list, which OnSettingChange clears and fills.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.BlazorUI.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{

    public class SettingFormInputItem : ComponentBase
    {
        public bool hide;

        [Parameter]
        public string SelectedItemId { get; set; }
        [Parameter]
        public ConfigurationSetting Setting { get; set; }
        [Parameter]
        public Action<ConfigurationSetting> UpdateSetting { get; set; }
        [Parameter]
        public bool EditDisabled { get; set; }

        /// <summary>
        /// Joins the selected item id and the setting type with a dash, e.g. "7" and "Mode" give
        /// "7-Mode"; a null Setting leaves just "7-".
        /// </summary>
        private string Id => string.Join("-", SelectedItemId, Setting?.SettingType);

        /// <summary>
        /// The component clears and adds to this list itself, so a list passed in by the parent is
        /// changed in place.
        /// </summary>
        [Parameter]
        public List<string> ValidationErrors { get; set; } = new List<string>();
        /// <summary>
        /// True only when the list is non-null and holds at least one message; it drives the
        /// "is-invalid" class and the feedback divs.
        /// </summary>
        protected bool isInvalid => ValidationErrors != null && ValidationErrors.Any();

        /// <summary>
        /// Listed in descending sensor order, so position 0 is sensor 4 and position 3 is sensor 1;
        /// RtdMap and OnInitializedAsync rely on exactly this position-to-flag pairing.
        /// </summary>
        public List<RtdMappingsObject.Rtd> AvailableRtds { get; set; } = new List<RtdMappingsObject.Rtd>()
        {
            new RtdMappingsObject.Rtd()
            {
                Index = 4,
            },
            new RtdMappingsObject.Rtd()
            {
                Index = 3,
            },
            new RtdMappingsObject.Rtd()
            {
                Index = 2
            },
            new RtdMappingsObject.Rtd()
            {
                Index = 1,
            },
        };

        /// <summary>
        /// ORs the flags of the checked entries, e.g. checking the boxes shown as 4 and 1
        /// (positions 0 and 3) yields Sensor4 | Sensor1; with nothing checked the result is 0.
        /// </summary>
        public SensorMapSetting RtdMap => (AvailableRtds[0].IsChecked ? SensorMapSetting.Sensor4 : 0)
            | (AvailableRtds[1].IsChecked ? SensorMapSetting.Sensor3 : 0)
            | (AvailableRtds[2].IsChecked ? SensorMapSetting.Sensor2 : 0)
            | (AvailableRtds[3].IsChecked ? SensorMapSetting.Sensor1 : 0);

        /// <summary>
        /// Sequence numbers are fixed per source position so Blazor's diff can match elements
        /// between renders; loop bodies reuse the same numbers for each item.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-group setting");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "label-group");
            if (Setting.IsRemoteSetting)
            {
                builder.AddMarkupContent(4, "<span class=\"mdi mdi-upload-network pr-1\" title=\"Remote Setting\"></span>");
            }
            builder.OpenElement(5, "label");
            builder.AddAttribute(6, "for", Setting.SettingType);
            builder.AddContent(7, Setting.DisplayName);
            builder.CloseElement();
            // The badge shows a requested value only while an update is pending and that value is
            // non-empty.
            if (Setting.IsPendingUpdate && !string.IsNullOrEmpty(Setting.RequestedValue))
            {
                builder.OpenElement(8, "span");
                builder.AddAttribute(9, "class", "badge badge-info float-right mr-2 py-1 px-2 text-truncate");
                builder.AddContent(10, Setting.RequestedValue);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n    ");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "form-row");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "col");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "input-group");

            // A non-null, non-empty Options collection takes precedence over DisplayType, so a
            // "ControlSensorsMap" setting with options still renders as a select.
            if (Setting.Options != null && Setting.Options.Any())
            {
                var placeholder = !string.IsNullOrEmpty(Setting.PlaceholderText) ? Setting.PlaceholderText : "Select an option";
                // True when the current value is non-empty yet equals no option's value, e.g. a
                // value left over from a device that is not in the option list.
                var valueNotInOptions = !string.IsNullOrEmpty(Setting.Value)
                    && !Setting.Options.Select(o => (object)o.Value).Contains(Setting.Value);

                builder.OpenElement(18, "select");
                builder.AddAttribute(19, "id", Id);
                builder.AddAttribute(20, "class", "form-control " + (isInvalid ? " is-invalid" : ""));
                builder.AddAttribute(21, "value", Setting.Value ?? "");
                builder.AddAttribute(22, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnSettingChange(e, Setting)));
                builder.AddAttribute(23, "readonly", Setting.IsReadOnly);
                builder.AddAttribute(24, "required", Setting.Required);
                builder.AddAttribute(25, "title", Setting.Description);
                builder.AddAttribute(26, "disabled", EditDisabled);

                // A hidden, selected option carries the unmatched value so the select still shows
                // it, followed by a disabled placeholder; otherwise the disabled placeholder
                // itself is selected, so an empty value shows the prompt.
                if (valueNotInOptions)
                {
                    builder.OpenElement(27, "option");
                    builder.AddAttribute(28, "value", Setting.Value);
                    builder.AddAttribute(29, "hidden");
                    builder.AddAttribute(30, "selected");
                    builder.AddContent(31, Setting.Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(32, "\r\n                            ");
                    builder.OpenElement(33, "option");
                    builder.AddAttribute(34, "value");
                    builder.AddAttribute(35, "disabled");
                    builder.AddContent(36, "-- ");
                    builder.AddContent(37, placeholder);
                    builder.AddContent(38, " --");
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(39, "option");
                    builder.AddAttribute(40, "value");
                    builder.AddAttribute(41, "disabled");
                    builder.AddAttribute(42, "selected");
                    builder.AddContent(43, "-- ");
                    builder.AddContent(44, placeholder);
                    builder.AddContent(45, " --");
                    builder.CloseElement();
                }

                foreach (SettingOption option in Setting.Options)
                {
                    builder.OpenElement(46, "option");
                    builder.AddAttribute(47, "value", (object)option.Value);
                    builder.AddAttribute(48, "title", option.Description);
                    // Falls back to the raw option value as the visible text when the option has
                    // no display name.
                    builder.AddContent(49, string.IsNullOrEmpty(option.DisplayName) ? (object)option.Value : option.DisplayName);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else if (Setting.DisplayType == "ControlSensorsMap")
            {
                // Each checkbox reflects rtd.IsChecked, and its handler captures that entry so a
                // toggle updates the right sensor.
                foreach (var rtd in AvailableRtds)
                {
                    builder.OpenElement(50, "span");
                    builder.AddAttribute(51, "style", "display: inline-block; margin-right: 15px;");
                    builder.OpenElement(52, "input");
                    builder.AddAttribute(53, "type", "checkbox");
                    builder.AddAttribute(54, "checked", rtd.IsChecked);
                    builder.AddAttribute(55, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnRtdCheckedChange(rtd, e)));
                    builder.CloseElement();
                    builder.AddMarkupContent(56, "\r\n                            ");
                    builder.AddContent(57, rtd.Index);
                    builder.CloseElement();
                }
            }
            else
            {
                builder.OpenElement(58, "input");
                builder.AddAttribute(59, "id", Id);
                // Adds "circuit-entry" when either the item id or the setting type contains
                // "Circuit", since both make up Id.
                builder.AddAttribute(60, "class", (Id.Contains("Circuit") ? "circuit-entry" : "") + " form-control d-inline-block " + (isInvalid ? " is-invalid" : ""));
                builder.AddAttribute(61, "value", Setting.Value);
                builder.AddAttribute(62, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnSettingChange(e, Setting)));
                builder.AddAttribute(63, "placeholder", Setting.PlaceholderText);
                builder.AddAttribute(64, "readonly", Setting.IsReadOnly);
                builder.AddAttribute(65, "required", Setting.Required);
                builder.AddAttribute(66, "title", Setting.Description);
                builder.AddAttribute(67, "disabled", EditDisabled);
                builder.CloseElement();
            }

            if (!string.IsNullOrWhiteSpace(Setting.Unit))
            {
                builder.OpenElement(68, "div");
                builder.AddAttribute(69, "class", "input-group-append");
                builder.OpenElement(70, "span");
                builder.AddAttribute(71, "class", "input-group-text");
                builder.AddContent(72, Setting.Unit);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Feedback divs sit inside the input group after the control, so they appear with the
            // invalid input.
            if (isInvalid)
            {
                foreach (var error in ValidationErrors)
                {
                    builder.OpenElement(73, "div");
                    builder.AddAttribute(74, "class", "invalid-feedback");
                    builder.AddContent(75, error);
                    builder.CloseElement();
                }
            }

            // Closes, in order, the input group, the column, the form row and the outer setting
            // div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs once, when the component is first initialized. If the stored value does not parse
        /// as a SensorMapSetting, every checkbox keeps its default state. Sensor4 down to Sensor1
        /// map onto positions 0 to 3, matching RtdMap.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (Enum.TryParse(Setting.Value, out SensorMapSetting sensorMap))
            {
                AvailableRtds[0].IsChecked = sensorMap.HasFlag(SensorMapSetting.Sensor4);
                AvailableRtds[1].IsChecked = sensorMap.HasFlag(SensorMapSetting.Sensor3);
                AvailableRtds[2].IsChecked = sensorMap.HasFlag(SensorMapSetting.Sensor2);
                AvailableRtds[3].IsChecked = sensorMap.HasFlag(SensorMapSetting.Sensor1);
            }
        }

        /// <summary>
        /// Validates the new text against Setting.RegExValidation when one is set. On a mismatch it
        /// records "Invalid input", re-renders and returns, so Setting.Value and the parent are
        /// left unchanged. On success it stores the text and notifies the parent through
        /// UpdateSetting. The setting argument is not read; Setting is used throughout.
        /// </summary>
        protected void OnSettingChange(ChangeEventArgs e, ConfigurationSetting setting)
        {
            // Clearing first means a valid entry removes the message left by an earlier invalid
            // one.
            ValidationErrors.Clear();


            if (Setting.RegExValidation != null && !System.Text.RegularExpressions.Regex.Match(e.Value.ToString(), Setting.RegExValidation).Success)
            {
                ValidationErrors.Add("Invalid input");
                InvokeAsync(StateHasChanged);
                return;
            }
            
            Setting.Value = e.Value.ToString();
            UpdateSetting?.Invoke(Setting);
        }

        protected void OnRtdCheckedChange(RtdMappingsObject.Rtd rtd, ChangeEventArgs e)
        {
            // Flips the stored flag rather than reading the event value, so the model and checkbox
            // stay in step only if each change event corresponds to one click.
            rtd.IsChecked = !rtd.IsChecked;

            // Stores the enum's string form of the combined flags, the same string the TryParse at
            // initialization reads back.
            Setting.Value = RtdMap.ToString();
            UpdateSetting?.Invoke(Setting);

            StateHasChanged();
        }
    }
}
