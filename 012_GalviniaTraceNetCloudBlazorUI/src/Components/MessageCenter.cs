/*
 * Renders the notification bell as a dropdown menu with two entries, active alarms and
 * acknowledged alarms, each with one sub-item per location. The open state, the click handler, the
 * total new-notification count and the two alarm groups all come from MessageCenterBase; this
 * class only turns them into the component tree. Each alarm entry shows a sub-text from GetSubText
 * for its latest notification time, or "N/A" when its total count is zero. Each location sub-item
 * links to a route made from a slash followed by the location name.
 */
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;

namespace Galvinia.TraceNetCloud.BlazorUI.Components
{
    public class MessageCenter : MessageCenterBase
    {
        /// <summary>
        /// The integer passed with each call is a fixed sequence number for that position in the
        /// tree; Blazor's diffing matches nodes by these numbers, so they stay constant across
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The outer menu carries the button ID, title and bell icon; its children are the two
            // alarm entries built below.
            __builder.OpenComponent<DropdownMenu>(0);
            __builder.AddComponentParameter(1, "Id", "notificationButton");
            __builder.AddComponentParameter(2, "Title", "NOTIFICATIONS");
            __builder.AddComponentParameter(3, "Icon", "mdi mdi-bell");
            // Checked and OnClick tie the menu's open state and clicks to the base class.
            __builder.AddComponentParameter(4, "Checked", (bool)Checked);
            __builder.AddComponentParameter(5, "ShowFooter", true);
            __builder.AddComponentParameter(6, "OnClick", new System.Action(this.OnClick));
            // The badge shows the combined new-notification count from the base class, not the sum
            // computed here.
            __builder.AddComponentParameter(7, "TotalNotificationCount", (int)NewNotificationCount);
            // Everything inside this fragment renders as the dropdown's content, so the menu
            // decides when it is shown.
            __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<DropdownMenuItem>(9);
                __builder2.AddComponentParameter(10, "Text", "ACTIVE ALARMS");
                __builder2.AddComponentParameter(11, "Icon", "mdi mdi-bullhorn");
                __builder2.AddComponentParameter(12, "IconColor", "bg-danger");
                // With no alarms at all the sub-text is "N/A"; otherwise GetSubText formats the
                // latest occurrence time.
                __builder2.AddComponentParameter(13, "SubText", (string)(ActiveAlarm.TotalNotificationCount == 0 ? "N/A" : GetSubText(ActiveAlarm.LatestNotificationOccurredAt)));
                __builder2.AddComponentParameter(14, "ShowCount", true);
                // HasSubmenu is true only when the group has at least one location.
                __builder2.AddComponentParameter(15, "HasSubmenu", (bool)(ActiveAlarm.SubmenuItems.Count > 0));
                __builder2.AddComponentParameter(16, "NewNotificationCount", (int)ActiveAlarm.NewNotificationCount);
                __builder2.AddComponentParameter(17, "NotificationCount", (int)ActiveAlarm.TotalNotificationCount);
                __builder2.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // The null check guards the loop; when the list is null no location items are
                    // rendered.
                    if (ActiveAlarm.SubmenuItems != null)
                    {
                        foreach (var submenuItem in ActiveAlarm.SubmenuItems)
                        {
                            // For a location named North the route is "/North".
                            var circuitRoute = "/" + submenuItem.LocationName;
                            // Sequence numbers 19 to 26 repeat for every location because they
                            // mark the position in code, not the item's index.
                            __builder3.OpenComponent<DropdownMenuItem>(19);
                            __builder3.AddComponentParameter(20, "Text", (string)submenuItem.LocationName);
                            __builder3.AddComponentParameter(21, "Icon", "mdi mdi-map-marker");
                            __builder3.AddComponentParameter(22, "IconColor", "bg-gainsboro");
                            __builder3.AddComponentParameter(23, "SubText", (string)GetSubText(submenuItem.LatestNotificationOccurredAt));
                            __builder3.AddComponentParameter(24, "ShowCount", true);
                            // Passing a Route makes each location item link to that location's
                            // page.
                            __builder3.AddComponentParameter(25, "Route", (string)(circuitRoute));
                            __builder3.AddComponentParameter(26, "NotificationCount", (int)submenuItem.TotalNotificationCount);
                            __builder3.CloseComponent();
                        }
                    }
                }));
                __builder2.CloseComponent();
                // Adds whitespace markup between the two alarm entries.
                __builder2.AddMarkupContent(27, "\r\n    ");
                // Built the same way as the active-alarm entry, but from AcknowledgedAlarm with
                // its own icon, colour and sequence numbers.
                __builder2.OpenComponent<DropdownMenuItem>(28);
                __builder2.AddComponentParameter(29, "Text", "ACKNOWLEDGED");
                __builder2.AddComponentParameter(30, "Icon", "mdi mdi-clipboard-check");
                __builder2.AddComponentParameter(31, "IconColor", "bg-warning");
                // Same "N/A" rule as active alarms, applied to the acknowledged totals.
                __builder2.AddComponentParameter(32, "SubText", (string)(AcknowledgedAlarm.TotalNotificationCount == 0 ? "N/A" : GetSubText(AcknowledgedAlarm.LatestNotificationOccurredAt)));
                __builder2.AddComponentParameter(33, "ShowCount", true);
                __builder2.AddComponentParameter(34, "HasSubmenu", (bool)(AcknowledgedAlarm.SubmenuItems.Count > 0));
                __builder2.AddComponentParameter(35, "NewNotificationCount", (int)AcknowledgedAlarm.NewNotificationCount);
                __builder2.AddComponentParameter(36, "NotificationCount", (int)AcknowledgedAlarm.TotalNotificationCount);
                // Location items for acknowledged alarms follow the same route and sub-text rules
                // as those for active alarms.
                __builder2.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    if (AcknowledgedAlarm.SubmenuItems != null)
                    {
                        foreach (var submenuItem in AcknowledgedAlarm.SubmenuItems)
                        {
                            var circuitRoute = "/" + submenuItem.LocationName;
                            __builder3.OpenComponent<DropdownMenuItem>(38);
                            __builder3.AddComponentParameter(39, "Text", (string)submenuItem.LocationName);
                            __builder3.AddComponentParameter(40, "Icon", "mdi mdi-map-marker");
                            __builder3.AddComponentParameter(41, "IconColor", "bg-gainsboro");
                            __builder3.AddComponentParameter(42, "SubText", (string)GetSubText(submenuItem.LatestNotificationOccurredAt));
                            __builder3.AddComponentParameter(43, "ShowCount", true);
                            __builder3.AddComponentParameter(44, "Route", (string)(circuitRoute));
                            __builder3.AddComponentParameter(45, "NotificationCount", (int)submenuItem.TotalNotificationCount);
                            __builder3.CloseComponent();
                        }
                    }
                }));
                __builder2.CloseComponent();
            }));
            // Closes the dropdown that was opened at the start, so the whole menu renders as a
            // single component.
            __builder.CloseComponent();
        }
    }
}
