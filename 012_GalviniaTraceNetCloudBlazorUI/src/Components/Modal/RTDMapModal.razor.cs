/*
 * Renders the sensor-mapping checkbox tree of a modal, picking its layout from Settings.Type.
 * SteamController nodes get a three-level tree of pods, Dtm entries and their Rtds. Each pod and
 * Dtm flips its own IsExpanded flag, and only expanded levels emit child markup. GenesisDuo nodes
 * get two flat lists, FirstAvailableRtds under the first circuit's name and SecondAvailableRtds
 * under the second's, with rows greyed out through CheckedRtdIds. Every checkbox change goes to
 * the inherited OnRtdCheckedChange with its Rtd.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using static Galvinia.TraceNetCloud.BlazorUI.Models.RtdMappingsObject;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Modal
{
    public class RTDMapModal : RTDMapModalBase
    {
        /// <summary>
        /// Each builder call carries a fixed sequence number for its spot in the markup. Blazor's
        /// diff matches elements across renders by it, so the number stays the same on every loop
        /// iteration and differs only between call sites.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.OpenElement(1, "div");
            __builder.AddAttribute(2, "class", "setting-category");
            __builder.AddAttribute(3, "style", "padding-top:10px");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "branching-select");
            // The two layout checks are separate ifs on one value, so at most one runs; any other
            // node type renders only the three wrapper divs.
            if (this.Settings.Type == NodeType.SteamController)
            {
                __builder.OpenElement(6, "h6");
                __builder.AddAttribute(7, "style", "text-decoration:underline");
                // An empty Circuits list or a null first name shows "Unknown" here instead of
                // throwing.
                __builder.AddContent(8, Settings.Circuits.FirstOrDefault()?.Name ?? "Unknown");
                __builder.CloseElement();
                // A pod's row is an arrow span that toggles expansion, then its name, then its Dtm
                // list when it is expanded. A List enumerator throws if the list changes while it
                // is being walked.
                using (List<RtdPod>.Enumerator podEnumerator = AvailableRtdPods.GetEnumerator())
                {
                    while (podEnumerator.MoveNext())
                    {
                        RtdPod rtdPod = podEnumerator.Current;
                        __builder.OpenElement(9, "div");
                        __builder.OpenElement(10, "div");
                        __builder.AddAttribute(11, "class", "checkbox-container");
                        __builder.OpenElement(12, "span");
                        // While the pod is expanded, the arrow icon gets the mdi-rotate-90 class.
                        __builder.AddAttribute(13, "class", "setting-category-label mdi mdi-menu-right " + (rtdPod.IsExpanded ? "mdi-rotate-90" : ""));
                        // rtdPod is declared inside the loop, so each handler captures its own
                        // pod. The callback is created with this component as receiver, so the
                        // component re-renders after the flag flips and the collapsible block
                        // appears or disappears.
                        __builder.AddAttribute(14, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Action) (() => rtdPod.IsExpanded = !rtdPod.IsExpanded)));
                        __builder.CloseElement();
                        __builder.AddMarkupContent(15, "\r\n                            ");
                        __builder.OpenElement(16, "div");
                        // Clicks on the name stop here and do not bubble to ancestor handlers;
                        // only the arrow span toggles expansion.
                        __builder.AddEventStopPropagationAttribute(17, "onclick", true);
                        __builder.AddContent(18, rtdPod.Name);
                        __builder.CloseElement();
                        __builder.CloseElement();
                        // A collapsed pod emits no Dtm markup at all, so nothing below it is in
                        // the render tree.
                        if (rtdPod.IsExpanded)
                        {
                            __builder.OpenElement(19, "div");
                            __builder.AddAttribute(20, "class", "collapsible-content");
                            using (List<Dtm>.Enumerator dtmEnumerator = rtdPod.Dtms.GetEnumerator())
                            {
                                while (dtmEnumerator.MoveNext())
                                {
                                    Dtm dtm = dtmEnumerator.Current;
                                    __builder.OpenElement(21, "div");
                                    __builder.AddAttribute(22, "class", "checkbox-container");
                                    __builder.OpenElement(23, "span");
                                    __builder.AddAttribute(24, "class", "setting-category-label mdi mdi-menu-right " + (dtm.IsExpanded ? "mdi-rotate-90" : ""));
                                    // This is the same toggle as the pod arrow, one level down,
                                    // and it flips only this Dtm's IsExpanded.
                                    __builder.AddAttribute(25, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Action)(() => dtm.IsExpanded = !dtm.IsExpanded)));
                                    __builder.CloseElement();
                                    __builder.AddMarkupContent(26, "\r\n                                        ");
                                    __builder.OpenElement(27, "div");
                                    __builder.AddEventStopPropagationAttribute(28, "onclick", true);
                                    __builder.AddContent(29, dtm.Name);
                                    __builder.CloseElement();
                                    __builder.CloseElement();
                                    if (dtm.IsExpanded)
                                    {
                                        __builder.OpenElement(30, "div");
                                        __builder.AddAttribute(31, "class", "collapsible-content");
                                        __builder.AddAttribute(32, "style", "margin-left:30px");
                                        using (List<Rtd>.Enumerator rtdEnumerator = dtm.Rtds.GetEnumerator())
                                        {
                                            while (rtdEnumerator.MoveNext())
                                            {
                                                Rtd rtd = rtdEnumerator.Current;
                                                __builder.OpenElement(33, "div");
                                                __builder.AddAttribute(34, "class", "checkbox-container");
                                                __builder.AddAttribute(35, "style", "margin-left:20px");
                                                __builder.OpenElement(36, "div");
                                                __builder.AddEventStopPropagationAttribute(37, "onclick", true);
                                                // Unlike the GenesisDuo lists, these checkboxes get
                                                // no disabled attribute, so CheckedRtdIds does not
                                                // grey them out.
                                                __builder.OpenElement(38, "input");
                                                __builder.AddAttribute(39, "type", "checkbox");
                                                __builder.AddAttribute(40, "checked", rtd.IsChecked);
                                                // The lambda passes the Rtd bound to this row along
                                                // with the change event, so the handler receives the
                                                // exact sensor that was toggled.
                                                __builder.AddAttribute(41, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, (Action<Microsoft.AspNetCore.Components.ChangeEventArgs>) ((e) => OnRtdCheckedChange(rtd, e))));
                                                __builder.CloseElement();
                                                __builder.AddMarkupContent(42, "\r\n                                                        ");
                                                __builder.AddContent(43, rtd.Name);
                                                __builder.CloseElement();
                                                __builder.CloseElement();
                                            }
                                        }
                                        __builder.CloseElement();
                                    }
                                }
                            }
                            __builder.CloseElement();
                        }
                        __builder.CloseElement();
                    }
                }
            }
            if (this.Settings.Type == NodeType.GenesisDuo)
            {
                __builder.OpenElement(44, "h6");
                __builder.AddAttribute(45, "style", "text-decoration:underline");
                // Circuits[0] here and Circuits[1] below are indexed directly, so this layout
                // needs at least two circuits in Settings.
                __builder.AddContent(46, this.Settings.Circuits[0].Name);
                __builder.CloseElement();
                // Each row in this list is a checkbox plus the Rtd's name, and it reflects
                // IsChecked.
                using (List<Rtd>.Enumerator firstRtdEnumerator = FirstAvailableRtds.GetEnumerator())
                {
                    while (firstRtdEnumerator.MoveNext())
                    {
                        Rtd rtd = firstRtdEnumerator.Current;
                        __builder.OpenElement(47, "div");
                        __builder.AddAttribute(48, "class", "checkbox-container");
                        __builder.AddAttribute(49, "style", "margin-left:20px");
                        __builder.OpenElement(50, "div");
                        __builder.AddEventStopPropagationAttribute(51, "onclick", true);
                        __builder.OpenElement(52, "input");
                        __builder.AddAttribute(53, "type", "checkbox");
                        // A sensor whose Id is in CheckedRtdIds and which is unchecked here is greyed out.
                        // A sensor already ticked stays enabled so it can still be unticked. For
                        // example, an Id in CheckedRtdIds that is unchecked renders disabled=true; the same
                        // Id when checked renders disabled=false.
                        __builder.AddAttribute(54, "disabled", this.CheckedRtdIds.Contains(rtd.Id) && !rtd.IsChecked);
                        __builder.AddAttribute(55, "checked", rtd.IsChecked);
                        __builder.AddAttribute(56, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, (Action<ChangeEventArgs>) ((e) => OnRtdCheckedChange(rtd, e))));
                        __builder.CloseElement();
                        __builder.AddMarkupContent(57, "\r\n                            ");
                        __builder.AddContent(58, rtd.Name);
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                }
                __builder.OpenElement(59, "h6");
                __builder.AddAttribute(60, "style", "text-decoration:underline");
                // The second heading and list repeat the first, drawing from SecondAvailableRtds.
                __builder.AddContent(61, this.Settings.Circuits[1].Name);
                __builder.CloseElement();
                using (List<Rtd>.Enumerator secondRtdEnumerator = SecondAvailableRtds.GetEnumerator())
                {
                    while (secondRtdEnumerator.MoveNext())
                    {
                        Rtd rtd = secondRtdEnumerator.Current;
                        __builder.OpenElement(62, "div");
                        __builder.AddAttribute(63, "class", "checkbox-container");
                        __builder.AddAttribute(64, "style", "margin-left:20px");
                        __builder.OpenElement(65, "div");
                        __builder.AddEventStopPropagationAttribute(66, "onclick", true);
                        __builder.OpenElement(67, "input");
                        __builder.AddAttribute(68, "type", "checkbox");
                        // This is the same rule as the first list, checked against the same
                        // CheckedRtdIds, so an Id in that set is greyed out in either list
                        // wherever its row is unticked.
                        __builder.AddAttribute(69, "disabled", this.CheckedRtdIds.Contains(rtd.Id) && !rtd.IsChecked);
                        __builder.AddAttribute(70, "checked", rtd.IsChecked);
                        __builder.AddAttribute(71, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, (Action<ChangeEventArgs>) ((e) => OnRtdCheckedChange(rtd, e))));
                        __builder.CloseElement();
                        __builder.AddMarkupContent(72, "\r\n                            ");
                        __builder.AddContent(73, rtd.Name);
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                }
            }
            // These close the three wrapper divs opened at the top, innermost first; every
            // OpenElement needs a matching CloseElement.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
