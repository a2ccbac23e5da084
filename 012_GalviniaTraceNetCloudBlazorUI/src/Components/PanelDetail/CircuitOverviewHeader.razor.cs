/*
 * Builds the circuit detail header by hand with a RenderTreeBuilder. A GenesisPaneHeader shows the
 * circuit name and comm error, and its child content is a row with previous and next navigation
 * buttons around a center column. That column holds alarm badges, a heater-percentage dial, an
 * optional power-state button and a lockout/tag-out button. A CustomModal follows, listing one
 * PillActionButton per power-state option, and its instance is captured into CircuitStatusModal.
 * Data and handlers come from CircuitOverviewHeaderBase. The helpers take a base sequence number
 * so their frames fill gaps left in the caller's numbering.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ServiceStack;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail
{
    public class CircuitOverviewHeader : CircuitOverviewHeaderBase
    {
        /// <summary>
        /// Names of the three alarm categories that have their own badges. The bell badge gets this
        /// list both for picking its alarms and as its ExclusionList parameter. Because it is
        /// static, every header instance shares the same list object.
        /// </summary>
        private static List<string> _otherExclusionList = new() { "temp", "current", "ground" };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GenesisPaneHeader>(0);
            builder.AddComponentParameter(1, "PaneName", CircuitName);
            builder.AddComponentParameter(2, "CommError", CommError);
            builder.AddComponentParameter(3, "Background", "linear-gradient(#fdfdfd, #dcdfe4);");
            builder.AddAttribute(4, "ChildContent", new RenderFragment(RenderHeaderContent));
            builder.CloseComponent();
            builder.AddMarkupContent(96, "\r\n\r\n");
            builder.OpenComponent<CustomModal>(97);
            builder.AddAttribute(98, "ChildContent", new RenderFragment(RenderPowerStateOptions));
            // Blazor fills a component reference when the modal is rendered, so CircuitStatusModal
            // is not set before this component's first render has finished.
            builder.AddComponentReferenceCapture(105, component => CircuitStatusModal = (CustomModal)component);
            builder.CloseComponent();
        }

        private void RenderHeaderContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "text-center text-secondary");
            builder.AddAttribute(7, "style", "font-size: .8rem; margin-bottom: 2px;");
            // Circuit numbers above 255 put the controller type first; otherwise the number leads.
            // For example, CircuitNumber 3 with display text "3" and controller type T renders "#3
            // Circuit: T".
            var circuitLabel = CircuitNumber > 255
                ? $"{ControllerType}: {CircuitNumberDisplay}"
                : $"#{CircuitNumberDisplay} Circuit: {ControllerType}";
            builder.AddContent(8, circuitLabel);
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n    ");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "mb-0 w-100 d-inline-block text-center text-truncate");
            builder.AddAttribute(12, "style", "font-size: 1rem; padding-left: 30px; padding-right: 30px; line-height: 1; color: grey");
            // The text-truncate class can cut the process tag short, so the same text goes into
            // the title attribute and shows in full on hover.
            builder.AddAttribute(13, "title", ProcessTag);
            builder.AddContent(14, ProcessTag);
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n\r\n    ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row w-100 m-0");
            builder.AddAttribute(18, "style", "height: 100px;");

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "col-3 d-flex justify-content-start pr-0");
            builder.AddAttribute(21, "style", "height: inherit;");
            // The previous button reuses the play icon rotated 180 degrees. RenderNavigationButton
            // uses sequences 22 to 26, so the next frame starts at 27.
            RenderNavigationButton(builder, 22, "mdi mdi-play mdi-rotate-180", NavigationOption.Previous);
            builder.CloseElement();
            builder.AddMarkupContent(27, "\r\n        ");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-6 d-flex align-items-center justify-content-between flex-column");

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-flex");
            // Each RenderAlarmBadge call uses seven sequence numbers from its base (32–38, 40–46,
            // 48–54). The number after each range is left for the whitespace markup between
            // badges.
            RenderAlarmBadge(builder, 32, "temp", "/images/thermometer.png", "Temperature Alarms");
            builder.AddMarkupContent(39, "\r\n\r\n                ");
            RenderAlarmBadge(builder, 40, "current", "/images/current.png", "Current Alarms");
            builder.AddMarkupContent(47, "\r\n\r\n                ");
            RenderAlarmBadge(builder, 48, "ground", "/images/ground-current.png", "Ground Current Alarms");
            builder.AddMarkupContent(55, "\r\n\r\n                ");
            // The bell badge passes _otherExclusionList to the exclusion-list variants of the
            // LiveAlarmHelper calls and as ExclusionList. The three badges above instead each get
            // a single AlarmFilter name.
            builder.OpenComponent<AlarmBadge>(56);
            builder.AddComponentParameter(57, "Alarms", LiveAlarmHelper.GetAlarmsListByExclusionList(CircuitDetailService.Circuit, Alarms, _otherExclusionList));
            builder.AddComponentParameter(106, "AlarmsWithIndex", LiveAlarmHelper.GetAlarmsListWithIndexByExclusionList(CircuitDetailService.Circuit, Alarms, _otherExclusionList));
            builder.AddComponentParameter(58, "CircuitId", CircuitId);
            builder.AddComponentParameter(59, "IconPath", "/images/bell.png");
            builder.AddComponentParameter(60, "Title", "Other Alarms");
            builder.AddComponentParameter(61, "ExclusionList", _otherExclusionList);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(62, "\r\n\r\n            ");

            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "d-flex d-flex justify-content-between align-items-center m-1");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", " mr-3 d-flex justify-content-center bg-light rounded-circle");
            builder.AddAttribute(67, "style", "width: 2.5rem; height: 2.5rem; align-content: center; box-shadow: 0 0px 4px rgba(0, 0, 0, 0.2)");
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "d-flex align-items-center justify-content-center flex-column");
            builder.AddAttribute(70, "style", "width: 2.5rem; height: 2.5rem");
            builder.OpenElement(71, "span");
            builder.AddAttribute(72, "class", "font-weight-bold");
            builder.AddAttribute(73, "style", "line-height: 1; font-size: 13px;");
            // The percentage and the "%" sign are added as two separate text frames, so
            // HeaterPercentage is rendered through its own string conversion.
            builder.AddContent(74, HeaterPercentage);
            builder.AddContent(75, "%");
            builder.CloseElement();
            builder.AddMarkupContent(76, "\r\n                        <span class=\"thr thr-heater-percentage\" style=\"line-height: 8px; color: #30bad3; font-size: 24px;\"></span>");
            builder.CloseElement();
            builder.CloseElement();

            // The power-state button appears only when there is at least one option. The modal in
            // BuildRenderTree is rendered either way and then has no buttons.
            if (PowerStateOptions.Any())
            {
                builder.OpenComponent<CircuitStatusButton>(77);
                // A null or empty status value, checked with ServiceStack's IsNullOrEmpty, is
                // shown as "Power State Unknown" instead of a blank button.
                builder.AddComponentParameter(78, "CircuitStatus", CircuitStatus.Value.IsNullOrEmpty() ? "Power State Unknown" : CircuitStatus.Value);
                builder.AddComponentParameter(79, "Pending", CircuitStatus.IsPendingUpdate);
                builder.AddComponentParameter(80, "Updating", UpdatingCircuitPowerState == UpdatingStatus.Updating);
                builder.AddComponentParameter(81, "ButtonClicked", new Action(OnCircuitStatusButtonClicked));
                builder.CloseComponent();
            }

            builder.OpenComponent<LockoutTagOutButton>(82);
            // A value that does not parse as a LockoutTagOutValue name or number, null included,
            // falls back to the enum's default (zero) value instead of throwing.
            var lockoutStatus = Enum.TryParse<LockoutTagOutValue>(LockoutTagOutStatus.Value, out var parsedLockout)
                ? parsedLockout
                : default;
            builder.AddComponentParameter(83, "LockoutTagOutStatus", lockoutStatus);
            builder.AddComponentParameter(84, "Pending", LockoutTagOutStatus.IsPendingUpdate);
            builder.AddComponentParameter(85, "Updating", LockoutTagOutStatus.IsPendingUpdate);
            builder.AddComponentParameter(86, "ButtonClicked", new Action(OnLockoutTagOutButtonClicked));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(87, "\r\n        ");

            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "col-3 d-flex justify-content-end pl-0");
            builder.AddAttribute(90, "style", "height: inherit;");
            RenderNavigationButton(builder, 91, "mdi mdi-play", NavigationOption.Next);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a CircleNavigationButton with five sequence numbers, sequence to sequence + 4,
        /// so callers must leave that range free. SelectedPane is always None. The clicked option
        /// goes through ActionNameChanged to NavigateCircuitAsync. Because this component is the
        /// callback receiver, it re-renders after the handler.
        /// </summary>
        private void RenderNavigationButton(RenderTreeBuilder builder, int sequence, string icon, NavigationOption option)
        {
            builder.OpenComponent<CircleNavigationButton>(sequence);
            builder.AddComponentParameter(sequence + 1, "Icon", icon);
            builder.AddComponentParameter(sequence + 2, "ActionName", option);
            builder.AddComponentParameter(sequence + 3, "SelectedPane", NavigationOption.None);
            builder.AddComponentParameter(sequence + 4, "ActionNameChanged", EventCallback.Factory.Create<NavigationOption>(this, NavigateCircuitAsync));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one AlarmBadge with sequence through sequence + 6. The alarm name is used both
        /// to look up alarms from CircuitDetailService.Circuit and Alarms and as the badge's
        /// AlarmFilter.
        /// </summary>
        private void RenderAlarmBadge(RenderTreeBuilder builder, int sequence, string alarmName, string iconPath, string title)
        {
            builder.OpenComponent<AlarmBadge>(sequence);
            builder.AddComponentParameter(sequence + 1, "Alarms", LiveAlarmHelper.GetAlarmsListByAlarmName(CircuitDetailService.Circuit, Alarms, alarmName));
            builder.AddComponentParameter(sequence + 2, "AlarmsWithIndex", LiveAlarmHelper.GetAlarmsListWithIndexByAlarmName(CircuitDetailService.Circuit, Alarms, alarmName));
            builder.AddComponentParameter(sequence + 3, "CircuitId", CircuitId);
            builder.AddComponentParameter(sequence + 4, "IconPath", iconPath);
            builder.AddComponentParameter(sequence + 5, "Title", title);
            builder.AddComponentParameter(sequence + 6, "AlarmFilter", alarmName);
            builder.CloseComponent();
        }

        /// <summary>
        /// Repeats sequences 99 to 104 on every pass, which Blazor's diff accepts for frames
        /// emitted in a loop. With no options nothing is emitted. Each button reports its value as
        /// an object to OnCircuitStatusSelected.
        /// </summary>
        private void RenderPowerStateOptions(RenderTreeBuilder builder)
        {
            foreach (SettingOption option in PowerStateOptions)
            {
                builder.OpenComponent<PillActionButton>(99);
                builder.AddComponentParameter(100, "IconClass", IconClassHelper.GetPowerStateClass(option.Value, true));
                builder.AddComponentParameter(101, "Value", option.Value);
                builder.AddComponentParameter(102, "Text", option.DisplayName);
                builder.AddComponentParameter(103, "PromoteToUser", option.IsPromotedToUser);
                builder.AddComponentParameter(104, "ValueChanged", EventCallback.Factory.Create<object>(this, OnCircuitStatusSelected));
                builder.CloseComponent();
            }
        }
    }
}
