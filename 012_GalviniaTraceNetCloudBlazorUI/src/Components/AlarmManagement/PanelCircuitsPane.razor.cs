/*
 * Shows one panel's circuits as a sortable, filterable list and opens a circuit's detail page.
 * Sort key, direction and filter text are not held in fields: each property fetches the options
 * object that UserOptionsProvider returns for the current user name, on every read and write.
 * Setting SortOption or Ascending clears the filter and re-sorts Circuits, and OnParametersSet
 * re-sorts whenever the parent passes parameters. Sorting replaces Circuits with a newly built
 * list. Filtering removes nothing; the view asks IsCircuitHidden for each circuit.
 */
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Pages;
using Galvinia.TraceNetCloud.BlazorUI.Settings;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.AlarmManagement
{
    public class PanelCircuitsPaneBase : ComponentBase
    {
        #region Injected Services

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        protected IUserOptionsProvider UserOptionsProvider { get; set; }

        [Inject]
        protected IUserProvider UserProvider { get; set; }

        #endregion Injected Services

        #region Parameters

        [Parameter]
        public EmbryxAlarmState SelectedItemAlarmState { get; set; }

        [Parameter]
        public List<SiteOverviewCircuitView> Circuits { get; set; }

        [Parameter]
        public Guid SelectedPanelId { get; set; }

        [Parameter]
        public AlarmListType ListType { get; set; }

        [Parameter]
        public String HeaderId { get; set; }

        /// <summary>
        /// The setter also runs OnCircuitSortOptionChanged, so assigning a direction clears Filter
        /// and re-sorts Circuits.
        /// </summary>
        [Parameter]
        public Boolean Ascending
        {
            get
            {
                var panelOptions = UserOptionsProvider.GetPanelCircuitsOptionsForUser(UserProvider.GetUserName());

                return panelOptions.Ascending;
            }

            set
            {
                var panelOptions = UserOptionsProvider.GetPanelCircuitsOptionsForUser(UserProvider.GetUserName());

                panelOptions.Ascending = value;

                OnCircuitSortOptionChanged();
            }
        }

        /// <summary>
        /// Null is stored and read back as an empty string, so IsCircuitHidden can call ToLower on
        /// Filter without a null check.
        /// </summary>
        [Parameter]
        public string Filter
        {
            get
            {
                var panelOptions = UserOptionsProvider.GetPanelCircuitsOptionsForUser(UserProvider.GetUserName());

                return panelOptions.Filter ?? String.Empty;
            }

            set
            {
                var panelOptions = UserOptionsProvider.GetPanelCircuitsOptionsForUser(UserProvider.GetUserName());

                panelOptions.Filter = value ?? String.Empty;
            }
        }

        protected Decimal readingTempValue;

        /// <summary>
        /// This is not a [Parameter] and is changed from inside the component; assigning it clears
        /// Filter and re-sorts.
        /// </summary>
        protected PanelOverviewSortOption SortOption
        {
            get
            {
                var panelOptions = UserOptionsProvider.GetPanelCircuitsOptionsForUser(UserProvider.GetUserName());

                return panelOptions.SortOption;
            }
            set
            {
                var panelOptions = UserOptionsProvider.GetPanelCircuitsOptionsForUser(UserProvider.GetUserName());

                panelOptions.SortOption = value;

                OnCircuitSortOptionChanged();
            }
        }

        #endregion Parameters

        /// <summary>
        /// Each time the parent supplies parameters, a render is queued on the dispatcher and the
        /// incoming Circuits list is replaced by a sorted copy using the stored key and direction.
        /// </summary>
        protected override void OnParametersSet()
        {
            _ = Task.Run(async () => await InvokeAsync(StateHasChanged));

            SortCircuits();
        }

        /// <summary>
        /// Shared by the SortOption and Ascending setters. The filter resets before sorting, then
        /// InvokeAsync requests the render on the renderer's context.
        /// </summary>
        protected void OnCircuitSortOptionChanged()
        {
            Filter = String.Empty;

            SortCircuits();

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// An enum value outside the four handled options throws ArgumentOutOfRangeException
        /// instead of leaving the list in its old order.
        /// </summary>
        protected void SortCircuits()
        {
            Action action = SortOption switch
            {
                PanelOverviewSortOption.CircuitNumber => SortCircuitsByCircuitNumber,
                PanelOverviewSortOption.Name => SortCircuitsByName,
                PanelOverviewSortOption.Alarms => SortCircuitsByAlarm,
                PanelOverviewSortOption.ProcessTag => SortCircuitsByProcessTag,
                _ => throw new ArgumentOutOfRangeException(nameof(SortOption),
                    $"Invalid sort option: {SortOption}")
            };

            action();
        }

        private void SortCircuitsByCircuitNumber()
        {
            Circuits = Ascending
                ? Circuits.OrderBy(c => c.CircuitNumber).ToList()
                : Circuits.OrderByDescending(c => c.CircuitNumber).ToList();
        }

        private void SortCircuitsByName()
        {
            Circuits = Ascending
                ? Circuits.OrderBy(c => c.CircuitName).ToList()
                : Circuits.OrderByDescending(c => c.CircuitName).ToList();
        }

        /// <summary>
        /// The first key ranks enabled circuits 0, locked-out circuits 1 and disabled ones 2,
        /// checking IsDisabled first, and it always ascends, so disabled circuits stay last in both
        /// directions. Example: enabled A with 3 active alarms, enabled B with 1, disabled C with
        /// 5; ascending gives B, A, C and descending gives A, B, C.
        /// </summary>
        private void SortCircuitsByAlarm()
        {
            Circuits = Ascending
                ? Circuits
                    .OrderBy(c => c.IsDisabled ? 2 : c.LockoutTagOut ? 1 : 0)
                    .ThenBy(c => c.NumberOfActiveAlarms)
                    .ThenBy(c => c.NumberOfPendingAlarms)
                    .ThenBy(c => c.NumberOfAcknowledgedAlarms)
                    .ThenBy(c => c.CircuitNumber)
                    .ToList()
                : Circuits
                    .OrderBy(c => c.IsDisabled ? 2 : c.LockoutTagOut ? 1 : 0)
                    .ThenByDescending(c => c.NumberOfActiveAlarms)
                    .ThenByDescending(c => c.NumberOfPendingAlarms)
                    .ThenByDescending(c => c.NumberOfAcknowledgedAlarms)
                    .ThenByDescending(c => c.CircuitNumber)
                    .ToList();
        }


        /// <summary>
        /// OrderBy on a bool puts false first, so ascending lists circuits with a null or empty tag
        /// first and descending lists tagged ones first. Tag name and circuit name then ascend
        /// either way.
        /// </summary>
        private void SortCircuitsByProcessTag()
        {
            Circuits = Ascending
                ? Circuits
                    .OrderBy(c => !string.IsNullOrEmpty(c.ProcessTagName))
                    .ThenBy(c => c.ProcessTagName)
                    .ThenBy(c => c.CircuitName)
                    .ToList()
                : Circuits
                    .OrderByDescending(c => !string.IsNullOrEmpty(c.ProcessTagName))
                    .ThenBy(c => c.ProcessTagName)
                    .ThenBy(c => c.CircuitName)
                    .ToList();
        }

        #region Event Handlers

        /// <summary>
        /// The Ascending setter already clears Filter, re-sorts and requests a render; the next two
        /// lines sort and render again with the new direction.
        /// </summary>
        protected void ChangeSorting()
        {
            Ascending = !Ascending;

            SortCircuits();

            InvokeAsync(StateHasChanged);
        }

        #endregion Event Handlers

        #region Filtering and Navigation

        /// <summary>
        /// This is a case-insensitive substring test on the name, and an empty Filter hides
        /// nothing. Example: Filter "pump" keeps "Main PUMP 2" and hides "Heater".
        /// </summary>
        protected Boolean IsCircuitHidden(SiteOverviewCircuitView circuit)
        {
            return !circuit.CircuitName.ToLower().Contains(Filter.ToLower());
        }

        /// <summary>
        /// The URI uses the circuit's own PanelId rather than SelectedPanelId.
        /// </summary>
        protected void NavigateToPanelDetail(SiteOverviewCircuitView circuit)
        {
            Guid panelId = circuit.PanelId;

            Guid circuitId = circuit.CircuitId;

            NavigationManager.NavigateTo($"panel/{panelId}/circuit/{circuitId}");
        }

        #endregion Filtering and Navigation

        /// <summary>
        /// MarkupString makes Blazor insert the helper's output as raw HTML instead of encoding it
        /// as text.
        /// </summary>
        protected MarkupString HighlightText(String text)
        {
            String highlightedText = StringHelper.HighlightKeyWords(text, Filter, "orange", false);

            return new MarkupString(highlightedText);
        }
    }
}
