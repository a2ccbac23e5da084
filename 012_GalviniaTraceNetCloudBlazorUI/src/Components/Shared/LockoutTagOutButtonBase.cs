/*
 * Computes the CSS classes and icon for a button that shows a lockout-tagout state, and passes
 * clicks on to the parent's callback. The On value selects a dark background, a closed-lock icon
 * and red colour. Any other value selects a light background, an open-lock icon and grey. While
 * Updating is true, a spinner replaces the icon.
 */
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using ServiceStack;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class LockoutTagOutButtonBase : ComponentBase
    {
        #region Parameters

        [Parameter]
        public LockoutTagOutValue LockoutTagOutStatus { get; set; }
        [Parameter]
        public bool Updating { get; set; }
        [Parameter]
        public bool Pending { get; set; }
        [Parameter]
        public Action ButtonClicked { get; set; } = null!;

        #endregion


        protected void OnButtonClicked()
        {
            // ButtonClicked must be supplied by the parent, since it starts out null.
            ButtonClicked();
        }

        protected string GetButtonClass()
        {
            // The first class is the camel-cased property name, lockoutTagOutStatus, whatever the
            // status is. A null pending class joins as an empty string and leaves a trailing
            // space, for example "lockoutTagOutStatus btn bg-light ".
            var btnClass = string.Join(" ", new[] { nameof(LockoutTagOutStatus).ToCamelCase(), "btn", BackgroundClass, PendingUpdateClass });
            return btnClass;
        }

        public string BackgroundClass => LockoutTagOutStatus == LockoutTagOutValue.On ? "bg-dark" : "bg-light";

        private string? PendingUpdateClass => Pending ? "pending-update" : null;
        private string LockoutTagOutIconClass => LockoutTagOutStatus == LockoutTagOutValue.On ? "mdi-lock" : "mdi-lock-open";
        private string LockoutTagOutIconColor => LockoutTagOutStatus == LockoutTagOutValue.On ? "red" : "#cccccc";


        protected string GetButtonIcon()
        {
            if (Updating)
                return "spinner-border mr-1";
            var icon = string.Join(" ", new[] { "mdi", LockoutTagOutIconClass });
            return icon;
        }

        protected string GetButtonIconColor()
        {
            return LockoutTagOutIconColor;
        }
    }
}
