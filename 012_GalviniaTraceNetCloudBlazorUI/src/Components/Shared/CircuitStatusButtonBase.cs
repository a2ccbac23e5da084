/*
 * Turns a circuit status string and two flags from the parent component into the appearance of a
 * Blazor button: CSS classes, label text, an icon class and an icon color. Each Get method parses
 * CircuitStatus into CircuitPowerStateSetting on its own, ignoring case, so the methods share no
 * state beyond the parameters. A string that does not parse gets a dark button, its raw
 * upper-cased text, and an empty icon and color. Clicks are forwarded to the parent through the
 * ButtonClicked callback.
 */
using System;
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class CircuitStatusButtonBase : ComponentBase
    {
        /// <summary>
        /// Raw status text that is re-parsed on every call, so it may hold values that match no
        /// enum member and still be shown.
        /// </summary>
        [Parameter]
        public string CircuitStatus { get; set; }

        [Parameter]
        public bool Updating { get; set; }

        [Parameter]
        public bool Pending { get; set; }

        [Parameter]
        public Action ButtonClicked { get; set; }

        protected void OnButtonClicked()
        {
            // The parent must set ButtonClicked before a click arrives, since the callback is
            // invoked directly.
            ButtonClicked();
        }

        protected string GetCircuitStatusClass()
        {
            string statusClass = "circuitStatus btn";

            // Any member name in any letter case parses and gets bg-light; any other text gets the
            // dark style instead.
            if (!Enum.TryParse(CircuitStatus, ignoreCase: true, out CircuitPowerStateSetting status))
            {
                statusClass += " bg-dark text-light";
            }
            else
            {
                statusClass += " bg-light";
            }
                

            // The pending-update class is added last, after the color class. For example, a parsed
            // status with Pending set yields "circuitStatus btn bg-light pending-update".
            if (Pending)
                statusClass += " pending-update";

            return statusClass;
        }

        protected string GetCircuitStatusText()
        {
            if (Enum.TryParse(CircuitStatus, ignoreCase: true, out CircuitPowerStateSetting status))
            {
                // Uses the metadata display name when there is one. Otherwise it falls back to the
                // raw string, so "poweron" shows as "POWERON" rather than as the enum member's own
                // casing.
                return status.EmbryxEnumValueMetadata()?.DisplayName.ToUpper() ?? CircuitStatus.ToUpper();
            }
            else
            {
                return CircuitStatus.ToUpper();
            }
        }

        protected string GetCircuitStatusIcon()
        {
            // This check runs before the Updating check, so the spinner appears only for a status
            // that parses.
            if (!Enum.TryParse(CircuitStatus, ignoreCase: true, out CircuitPowerStateSetting status))
            {
                return String.Empty;
            }
                
            // Check if we are updating, show the spinner icon
            if (Updating)
            {
                return "spinner-border mr-1";
            }

            // Check status and return the correct icon class
            switch (status)
            {
                // The float, trip and PowerOn states share the flash icon. Members not listed,
                // including plain On, fall through to the power icon.
                case CircuitPowerStateSetting.Float:
                case CircuitPowerStateSetting.OverCurrentTrip:
                case CircuitPowerStateSetting.PowerOn:
                case CircuitPowerStateSetting.GroundFaultTrip:
                case CircuitPowerStateSetting.FloatDigital:
                case CircuitPowerStateSetting.FloatIot:
                case CircuitPowerStateSetting.FloatCloud:
                    return "mdi mdi-flash text-info";
                case CircuitPowerStateSetting.PowerCycle:
                    return "mdi mdi-power-cycle";
                case CircuitPowerStateSetting.SensorError:
                case CircuitPowerStateSetting.OffDigital:
                case CircuitPowerStateSetting.OffIot:
                case CircuitPowerStateSetting.OffCloud:
                    return "mdi mdi-minus-circle-outline";
                default:
                    return "mdi mdi-power";
            }
        }

        protected string GetCircuitStatusIconColor()
        {
            if (!Enum.TryParse(CircuitStatus, ignoreCase: true, out CircuitPowerStateSetting status))
            {
                return string.Empty;
            }
                
            switch (status)
            {
                // Colors are grouped by state family: on states are green, float states orange,
                // and trips plus ContactorError red. Any other member, such as PowerCycle or
                // SensorError, gets grey.
                case CircuitPowerStateSetting.On:
                case CircuitPowerStateSetting.OnOverride:
                case CircuitPowerStateSetting.OnForced:
                case CircuitPowerStateSetting.PowerOn:
                case CircuitPowerStateSetting.OnManual:
                case CircuitPowerStateSetting.OnAutomatic:
                case CircuitPowerStateSetting.OnSchedule:
                case CircuitPowerStateSetting.OnRemote:
                case CircuitPowerStateSetting.OnTest:
                case CircuitPowerStateSetting.OnDigital:
                case CircuitPowerStateSetting.OnIot:
                case CircuitPowerStateSetting.OnCloud:
                    return "#28da29";
                case CircuitPowerStateSetting.Float:
                case CircuitPowerStateSetting.FloatDigital:
                case CircuitPowerStateSetting.FloatIot:
                case CircuitPowerStateSetting.FloatCloud:
                    return "orange";
                case CircuitPowerStateSetting.ContactorError:
                case CircuitPowerStateSetting.OverCurrentTrip:
                case CircuitPowerStateSetting.GroundFaultTrip:
                case CircuitPowerStateSetting.TripDigital:
                case CircuitPowerStateSetting.TripIot:
                case CircuitPowerStateSetting.TripCloud:
                    return "red";
                default:
                    return "#cccccc";
            }
        }
    }
}
