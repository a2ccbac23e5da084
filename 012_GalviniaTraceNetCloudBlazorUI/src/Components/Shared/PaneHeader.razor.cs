/*
 * Renders a pane header: a rounded, colored bar with the pane name centered in a 3-6-3 column row
 * and an optional indicator on the right, then a divider and the caller's child content. The bar's
 * CSS class and the right-hand indicator are both derived from PaneAlarmState on each render.
 * Changing that parameter therefore restyles the bar and swaps the badge for an alert icon.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ServiceStack;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class PaneHeader : ComponentBase
    {
        [Parameter]
        public string PaneName { get; set; }
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Maps the alarm state to the bar's CSS class: Active gives active-alarm, Acknowledged
        /// gives acknowledged-alarm, and every other state falls out of the switch to text-dark.
        /// </summary>
        private string headerColor
        {
            get
            {
                switch (PaneAlarmState)
                {
                    case AlarmState.Active:
                        return "active-alarm";
                    case AlarmState.Acknowledged:
                        return "acknowledged-alarm";
                }
                return "text-dark";
            }
        }
        [Parameter]
        public AlarmState PaneAlarmState { get; set; } = AlarmState.Normal;
        [Parameter]
        public string BadgeValue { get; set; } = string.Empty;
        [Parameter]
        public string Background { get; set; } = "white";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-header bg-transparent border-0 p-0");
            builder.AddAttribute(2, "style", "background: " + Background);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", headerColor + " m-2");
            builder.AddAttribute(5, "style", " border-radius: 10px;");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row w-100 m-0 p-0 align-items-center");
            builder.AddAttribute(8, "style", "height: 70px;");
            // The empty left column matches the right column's width, so the title stays centered
            // whether or not an indicator is shown.
            builder.AddMarkupContent(9, "<div class=\"col-3\"></div>\r\n            ");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-6 text-center");
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "h4");
            builder.AddContent(14, PaneName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n            ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-3 text-right");
            // Any state other than Normal shows the alert icon and suppresses the badge. The badge
            // appears only when the state is Normal and BadgeValue has non-whitespace text;
            // otherwise the column stays empty. Each branch has its own sequence numbers, so
            // Blazor's diff can tell which one was rendered.
            if (PaneAlarmState != AlarmState.Normal)
            {
                builder.AddMarkupContent(18, "<span class=\"mdi mdi-alert mdi-36px\"></span>");
            }
            else if (!string.IsNullOrWhiteSpace(BadgeValue))
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "rounded-circle bg-info ml-auto font-weight-bold d-flex align-items-center justify-content-center");
                builder.AddAttribute(21, "style", "height:35px;width:35px");
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "text-white");
                builder.AddAttribute(24, "style", "font-size: 18px;");
                builder.AddContent(25, BadgeValue);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // These two closes end the row and the colored bar, but the outer header div stays
            // open, so the divider and ChildContent below render inside it.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n    \r\n    <hr class style=\"border: 1px solid #ccccccff; margin: 0 35px;\">\r\n\r\n    ");
            builder.AddContent(27, ChildContent);
            builder.CloseElement();
        }
    }
}
