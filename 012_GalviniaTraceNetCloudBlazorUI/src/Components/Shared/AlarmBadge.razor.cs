/*
 * Shows a badge for a list of alarms, coloured by the highest alarm state, and opens an alarm
 * dialog when clicked. Each time parameters are set, the Alarms list is re-sorted by state,
 * highest first. The sorted list is then handed to AlarmModal along with the other parameters.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    using Blazor.ModalDialog;
    using Microsoft.AspNetCore.Components;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using System.Threading.Tasks;
    using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
    using Galvinia.TraceNetCloud.BlazorUI.Helper;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
    using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;

    public class AlarmBadgeBase : ComponentBase
    {
        #region Inject

        [Inject]
        protected IModalDialogService ModalDialog { get; set; }

        #endregion Inject

        #region Parameters

        [Parameter]
        public string IconPath { get; set; } = string.Empty;

        [Parameter]
        public string Title { get; set; } = string.Empty;

        [Parameter]
        public List<Alarm> Alarms { get; set; }

        [Parameter]
        public List<Alarm> AlarmsWithIndex { get; set; }

        [Parameter]
        public Guid CircuitId { get; set; }

        [Parameter]
        public string AlarmFilter { get; set; } = string.Empty;

        [Parameter]
        public List<string> ExclusionList { get; set; } = new List<string>();

        #endregion Parameters

        protected override void OnParametersSet()
        {
            // Sorts by State's numeric value, highest first. OrderByDescending is stable, so
            // alarms with equal state keep their incoming order. Alarms must not be null, because
            // LINQ throws on a null source.
            Alarms = Alarms.OrderByDescending(alarm => (int)alarm.State).ToList();
        }


        protected async Task OnAlarmBadgeClicked()
        {
            var options = new ModalDialogOptions
                          {
                              Style = "liquid-modal-dialog alarm-modal-body", BackgroundClickToClose = true
                          };
            // The keys come from nameof, so renaming any of these properties also changes the
            // parameter name sent to AlarmModal.
            var parameters = new ModalDialogParameters { { nameof(Alarms), Alarms }, { nameof(AlarmsWithIndex), AlarmsWithIndex }, { nameof(CircuitId), CircuitId }, { nameof(IconPath), IconPath }, { nameof(AlarmFilter), AlarmFilter }, { nameof(ExclusionList), ExclusionList } };

            await ModalDialog.ShowDialogAsync<AlarmModal>(Title, options, parameters);
        }

        protected string SetAlarmBadgeColor()
        {
            // An empty list yields state 0 instead of calling Max, which throws on an empty
            // sequence of a non-nullable type.
            EmbryxAlarmState state = Alarms.Any() ? Alarms.Select(a => a.State).Max() : 0;
            return AlarmHelper.GetAlarmBackgroundColor(state);
        }
    }
}
