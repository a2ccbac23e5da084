/*
 * Renders one setting read-only: a bold header with the display name and, while an update is
 * pending, a badge holding the requested value; below it the current value with its unit when one
 * is set; then one red line per validation error and a thin rule. Everything shown comes from the
 * Setting and ValidationErrors parameters, so the parent must supply Setting before the first
 * render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class SettingViewItem : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "setting");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "font-weight-bold");

            __builder.OpenElement(4, "label");
            __builder.AddAttribute(5, "for", Setting.SettingType);
            __builder.AddContent(6, Setting.DisplayName);

            __builder.CloseElement();

            // The badge appears only while IsPendingUpdate is true, so a pending change shows the
            // requested value beside the label and the current value below it.
            if (Setting.IsPendingUpdate)
            {
                __builder.OpenElement(7, "span");
                __builder.AddAttribute(8, "class", "badge badge-info float-right mr-2 py-1 px-2 text-truncate");
                __builder.AddContent(9, Setting.RequestedValue);
                __builder.CloseElement();
            }
            __builder.CloseElement();

            __builder.AddMarkupContent(10, "\r\n\r\n    ");
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "pl-5");

            __builder.OpenElement(13, "span");
            __builder.AddContent(14, Setting.Value);
            __builder.CloseElement();

            // Null, empty or whitespace-only units are skipped, so value "5" with unit " " renders
            // as just "5".
            if (!string.IsNullOrWhiteSpace(Setting.Unit))
            {
                __builder.OpenElement(15, "span");
                __builder.AddContent(16, Setting.Unit);
                __builder.CloseElement();
            }
            __builder.CloseElement();

            if (isInvalid)
            {
                foreach (string error in this.ValidationErrors)
                {
                    __builder.OpenElement(17, "div");
                    __builder.AddAttribute(18, "class", "text-danger");
                    __builder.AddContent(19, error);
                    __builder.CloseElement();
                }
            }

            __builder.AddMarkupContent(20, "<hr class=\"my-1\">");
            __builder.CloseElement();
        }

        [global::Microsoft.AspNetCore.Components.ParameterAttribute]
        public Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models.ConfigurationSetting Setting { get; set; }

        /// <summary>
        /// True only for a non-null list with at least one entry, which lets the error loop above
        /// skip a null list passed in by the parent.
        /// </summary>
        protected bool isInvalid { get => this.ValidationErrors != null && ValidationErrors.Count() > 0; }

        /// <summary>
        /// Defaults to an empty list so the item renders with no error lines when the parent leaves
        /// this parameter out.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.ParameterAttribute]
        public List<string> ValidationErrors { get; set; } = new List<string>();
    }
}
