/*
 * Renders a bordered button with an 18-pixel icon and a label, and when clicked hands its current
 * Value to the parent through ValueChanged. The label is Text when that is non-empty, otherwise
 * Value's string form. The click callback is bound to this component, so it re-renders after the
 * handler runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ServiceStack;
using System;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class PowerStateButton : ComponentBase
    {
        [Parameter]
        public string Text { get; set; }
        [Parameter]
        public object Value { get; set; } = string.Empty;
        [Parameter]
        public EventCallback<object> ValueChanged { get; set; }
        [Parameter]
        public string IconClass { get; set; } = string.Empty;
        [Parameter]
        public bool PromoteToUser { get; set; } = true;

        private string valueBorderCss
        {
            get
            { 
                if (!string.IsNullOrWhiteSpace(Value?.ToString()))
                {
                    return "border-left";
                }
                return "";
            }
        }
        
        
        private async Task OnButtonClicked()
        {
            await ValueChanged.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "btn");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonClicked));
            builder.AddAttribute(2, "style", "border: 2px solid black; margin: 2px; padding: 8px");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "icon-text-wrapper");

            builder.OpenElement(5, "span");
            // The size class is always appended, so an empty IconClass still yields a span whose
            // class is just " mdi-18px".
            builder.AddAttribute(6, "class", (string.IsNullOrWhiteSpace(IconClass) ? "" : IconClass) + " mdi-18px");
            builder.CloseElement();
            builder.AddMarkupContent(7, "\r\n        ");

            builder.OpenElement(8, "span");
            // This AddContent overload takes an object, so a non-string Value such as 3 renders as
            // the text "3".
            builder.AddContent(9, string.IsNullOrEmpty(Text) ? Value : Text);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
