/*
 * Renders the focus mode controls for a circuit: a Refresh button, an on/off toggle, and dropdowns
 * for refresh interval and timeout. Their values come from Circuit and FocusModeParameters in
 * FocusModeSectionBase. Each user action goes back to OneShotFocusMode, ToggleFocusMode or
 * UpdateFocusModeParameters through EventCallbacks bound to this component, which re-renders
 * afterwards. When Circuit is null only the style block is emitted.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MatBlazor;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail
{
    public class FocusModeSection : FocusModeSectionBase
    {
        /// <summary>
        /// Plain CSS for the grid-container, grid-item and label classes used in the markup below.
        /// </summary>
        private const string SectionStyles = "<style>\r\n    .grid-container {\r\n        display: grid;\r\n        grid-template-columns: auto;\r\n        grid-gap: 15px;\r\n    }\r\n\r\n    .grid-item {\r\n        display: flex;\r\n        align-items: center;\r\n        justify-content: center;\r\n    }\r\n\r\n    .label {\r\n        text-align: right;\r\n        padding-right: 10px;\r\n        align-items: flex-start;\r\n    }\r\n</style>";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Circuit != null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "style", "padding: 15px; padding-bottom:20px; margin-bottom: 30px; border-bottom: 1px solid;");

                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "style", "width: 100%; padding-bottom: 25px;");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "style", "float: right;");
                // While focus mode is active, a lock icon is shown and the Refresh button is
                // disabled. Blazor leaves out the disabled attribute when the value is false, so
                // otherwise the button is enabled.
                if (Circuit.FocusModeActive)
                {
                    builder.AddMarkupContent(6, "<span class=\"mdi mdi-lock\"></span>");
                }
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "type", "button");
                builder.AddAttribute(9, "disabled", Circuit.FocusModeActive);
                builder.AddAttribute(10, "class", "btn btn-warning");
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { OneShotFocusMode(); }));
                builder.AddContent(12, "Refresh");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(13, "\r\n            ");

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "style", "padding-top: 5px; font-size:14px;");
                builder.AddMarkupContent(16, "<label class=\"label\">Focus Mode</label>\r\n                ");
                // The toggle is driven by Circuit.FocusModeActive on each render of this
                // component, and ToggleFocusMode receives the new value the user picked.
                builder.OpenComponent<MatSlideToggle<bool>>(17);
                builder.AddComponentParameter(18, "Value", Circuit.FocusModeActive);
                builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool active) => { ToggleFocusMode(active); }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(20, "\r\n        ");

                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "grid-container");

                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "grid-item");
                builder.AddMarkupContent(25, "<label class=\"label\" style=\"font-size:14px;\">Refresh: </label>\r\n                ");
                builder.OpenComponent<MatSelect<int>>(26);
                builder.AddComponentParameter(27, "Label", "Refresh Rate");
                // Shows the current IntervalSeconds. A pick passes the option's seconds with the
                // key "interval"; for example, "1 minute" calls UpdateFocusModeParameters(60,
                // "interval").
                builder.AddComponentParameter(28, "Value", FocusModeParameters.IntervalSeconds);
                builder.AddComponentParameter(29, "Outlined", true);
                builder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<int>(this, (int seconds) => { UpdateFocusModeParameters(seconds, "interval"); }));
                // The options are built in a separate fragment, but their sequence numbers 32 to
                // 45 still follow the select's. Each RenderOption takes four numbers (32–35,
                // 37–40, 42–45), and the gaps hold whitespace markup.
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(options =>
                {
                    RenderOption(options, 32, 30, "30 seconds");
                    options.AddMarkupContent(36, "\r\n                    ");
                    RenderOption(options, 37, 60, "1 minute");
                    options.AddMarkupContent(41, "\r\n                    ");
                    RenderOption(options, 42, 120, "2 minute");
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(46, "\r\n            ");

                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "grid-item");
                builder.AddMarkupContent(49, "<label class=\"label\" style=\"font-size:14px;\">Timeout: </label>\r\n                ");
                builder.OpenComponent<MatSelect<int>>(50);
                builder.AddComponentParameter(51, "Label", "Timeout");
                builder.AddComponentParameter(52, "Outlined", true);
                builder.AddComponentParameter(53, "Value", FocusModeParameters.TimeoutSeconds);
                builder.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<int>(this, (int seconds) => { UpdateFocusModeParameters(seconds, "timeout"); }));
                builder.AddAttribute(55, "ChildContent", (RenderFragment)(options =>
                {
                    // The timeout options pass 61, 301 and 601 exactly as listed, with the key
                    // "timeout", to UpdateFocusModeParameters; again each uses four sequences
                    // (56–59, 61–64, 66–69).
                    RenderOption(options, 56, 61, "1 minute");
                    options.AddMarkupContent(60, "\r\n                    ");
                    RenderOption(options, 61, 301, "5 minute");
                    options.AddMarkupContent(65, "\r\n                    ");
                    RenderOption(options, 66, 601, "10 minute");
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(70, "\r\n        <div style=\"align-content: center\"></div>");
                builder.CloseElement();
            }
            // This sits outside the null check, so the styles are added on every render, even when
            // Circuit is null.
            builder.AddMarkupContent(71, SectionStyles);
        }

        /// <summary>
        /// Renders one MatOption&lt;int&gt; with sequence through sequence + 3: the option, its
        /// Value, its ChildContent, and the text frame inside that nested fragment. It is static
        /// because it reads only its arguments.
        /// </summary>
        private static void RenderOption(RenderTreeBuilder builder, int sequence, int value, string text)
        {
            builder.OpenComponent<MatOption<int>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", value);
            builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 3, text)));
            builder.CloseComponent();
        }
    }
}
