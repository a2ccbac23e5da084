/*
 * Renders a clickable pill-shaped button with an optional icon and a label, and reports its Value
 * to the parent through ValueChanged when clicked. The label is Text when that is non-empty,
 * otherwise Value's string form. A thick blue border is added while PromoteToUser is true, which
 * is the default.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ServiceStack;
using System;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class PillActionButton : ComponentBase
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
        /// <summary>
        /// Passes the current Value to the parent unchanged; the component never updates Value
        /// itself, so any change has to come back in through the parameter.
        /// </summary>
        private async Task OnButtonClicked()
        {
            await ValueChanged.InvokeAsync(Value);
        }
        /// <summary>
        /// The returned fragment is appended to the end of the inline style. With PromoteToUser
        /// false, the style simply ends after the border-radius rule.
        /// </summary>
        private string GetBorder()
        {
            if (!PromoteToUser)
                return "";
            return "border: 4px solid blue;";
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "bg-white");
            // Creating the callback with this as receiver makes the component re-render after the
            // click handler finishes.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnButtonClicked));
            builder.AddAttribute(3, "style", "cursor: pointer; margin-bottom: 2rem; width: 21rem; height: 4rem; border-radius: 7.5rem; " + GetBorder());

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "text-info");
            builder.AddAttribute(6, "style", "width: 100%;height: 100%;padding: .8rem 1rem;");

            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", string.IsNullOrWhiteSpace(IconClass) ? "" : IconClass);
            builder.AddAttribute(9, "style", "vertical-align: bottom;line-height: 1;");
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n        ");

            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "style", "color: black; font-size: 1.4em; padding: 1em");
            // With Text null and Value 42 the span shows 42; with Text "Save" it shows Save
            // whatever Value holds.
            builder.AddContent(13, string.IsNullOrEmpty(Text) ? Value : Text);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
