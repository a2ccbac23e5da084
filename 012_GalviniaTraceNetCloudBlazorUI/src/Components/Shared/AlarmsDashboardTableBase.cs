/*
 * Backs an alarms dashboard table component by keeping a toggled set of selected rows that the
 * bulk actions (add note, lockout toggle, power state change) act on. Each bulk action first
 * checks that the set is non-empty, and the lockout and power-state actions also require the Admin
 * or Manager role before a modal dialog opens. Sorting, page size and reloads after an action are
 * not done here; they are raised to the parent through event callbacks. Clicking an alarm badge
 * opens an alarm modal whose icon and title come from the alarm type's name. Errors appear as
 * toasts, and some are also written to the web console logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Blazor.ModalDialog;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MatBlazor;
using ServiceStack;
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;


namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    /// <summary>
    /// Base class for a component; the framework sets the injected services and the [Parameter]
    /// values before rendering.
    /// </summary>
    public class AlarmsDashboardTableBase : ComponentBase
    {
        [Inject]
        protected IModalDialogService ModalDialog { get; set; }

        [Inject]
        protected IAlarmsService AlarmsService { get; set; }

        [Inject]
        protected ISettingsService SettingsService { get; set; }
        [Inject] public NavigationManager UriHelper { get; set; }

        [Inject]
        protected IWebConsoleLogger WebConsoleLogger { get; set; }

        [Inject]
        protected IJSRuntime JsRuntime { get; set; }
        [Inject] protected INoteService NoteService { get; set; }
        [Inject]
        protected IMatToaster Toaster { get; set; }

        [Parameter]
        public List<DashboardViewItem>
            TableEntries { get; set; }

        /// <summary>
        /// Invoked after the note dialog, the lockout change or the alarm modal, so the parent can
        /// reload; it is also handed to the power state modal as "ReloadData".
        /// </summary>
        [Parameter]
        public EventCallback
            UpdateAfterAck { get; set; }

        /// <summary>
        /// Receives the clicked column and the new direction; the parent does the actual sorting of
        /// TableEntries.
        /// </summary>
        [Parameter]
        public EventCallback<(Enumerations.AlarmsDashboardColumns, SortDirection)> OnSort { get; set; }

        [Parameter]
        public EventCallback<int> OnPageSizeSet { get; set; }

        [Parameter]
        public int PageSize { get; set; }

        [Inject] protected IAlarmsDashboardService AlarmsDashboardService { get; set; }

        /// <summary>
        /// Although a parameter, SortData changes it locally, so the value sent back by the parent
        /// on its next render replaces it.
        /// </summary>
        [Parameter]
        public SortDirection sortDirection { get; set; }

        [Parameter]
        public List<Enumerations.AlarmsDashboardColumns> columnOptions { get; set; }

        [Parameter]
        public List<Enumerations.AlarmsDashboardColumns> columns { get; set; }

        /// <summary>
        /// Holds Empty while sorting is off.
        /// </summary>
        [Parameter]
        public Enumerations.AlarmsDashboardColumns sortColumn { get; set; }

        [Parameter]
        public DashboardTab Tab { get; set; }

        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        protected DeviceType ControllerType { get; set; }
        /// <summary>
        /// The shared selection used by every bulk action; rows are matched by UniqueID when
        /// toggled, and the list is emptied after a lockout change.
        /// </summary>
        public List<DashboardViewItem> SelectedRows { get; set; } = new List<DashboardViewItem>();
        /// <summary>
        /// SortData cycles through these as Off to Desc to Asc and back to Off.
        /// </summary>
        public enum SortDirection
        {
            Asc,
            Desc,
            Off
        }

        protected ConfigurationSetting LockoutTagOutStatus { get; set; } = new ConfigurationSetting
        {
            SettingEnum = EmbryxCircuitSetting.LockoutTagOut,
        };

        /// <summary>
        /// Set to Failed when a lockout change throws.
        /// </summary>
        protected UpdatingStatus UpdatingCircuitPowerState { get; set; } = UpdatingStatus.Updated;

        protected string viewType;
        public decimal reading = 0;
        public decimal lastTempReading = 0;
        public decimal lastCurrentReading = 0;
        public decimal setpoint = 0;
        public bool dropdownVisible = false;

        /// <summary>
        /// Forwards the size to the parent without awaiting it; this component does not page the
        /// rows itself.
        /// </summary>
        public void SetPageSize(int _pageSize)
        {
            OnPageSizeSet.InvokeAsync(_pageSize);
        }

        /// <summary>
        /// Toggles membership by UniqueID: a first click adds the row, and a second click on a row
        /// with the same UniqueID removes the stored copy.
        /// </summary>
        public async Task AddToSelectedLit(DashboardViewItem item)
        {
            var foundItem = SelectedRows.FirstOrDefault(x => x.UniqueID == item.UniqueID);

            if (foundItem != null)
            {
                SelectedRows.Remove(foundItem);
            }
            else
            {
                SelectedRows.Add(item);
            }

        }

        /// <summary>
        /// Fixed pixel widths per column, for example Circuit gives "135px", Checkbox gives "20px",
        /// and any column not listed falls to "55px".
        /// </summary>
        public string DetermineColumnWidth(Enumerations.AlarmsDashboardColumns column)
        {
            switch (column)
            {
                case Enumerations.AlarmsDashboardColumns.Checkbox:
                    return "20px";
                    case Enumerations.AlarmsDashboardColumns.Circuit:
                    return "135px";
                case Enumerations.AlarmsDashboardColumns.AlarmType:
                case Enumerations.AlarmsDashboardColumns.ActivatedAt:
                case Enumerations.AlarmsDashboardColumns.ControllerType:
                case Enumerations.AlarmsDashboardColumns.LiveTemperatureReading:
                case Enumerations.AlarmsDashboardColumns.LiveCurrentReading:
                case Enumerations.AlarmsDashboardColumns.LiveReadingDate:
                case Enumerations.AlarmsDashboardColumns.ForcedOnAt:
                case Enumerations.AlarmsDashboardColumns.LockedOutAt:
                    return "100px";
                default:
                    return "55px";
            }
        }

        /// <summary>
        /// Passes the whole selection to the notes dialog; an empty selection only shows a toast.
        /// </summary>
        public async void AddNote()
        {
           if(SelectedRows.Count > 0)
           {
               ModalDialogOptions options = new ModalDialogOptions
               {
                   Style = "liquid-modal-dialog alarm-modal-body",
                   BackgroundClickToClose = false
               };

               ModalDialogParameters passedInVals = new ModalDialogParameters
               {
                   { "SelectedRows", SelectedRows }
               };

               // The dialog is awaited, so the parent reload runs only after it closes.
               await ModalDialog.ShowDialogAsync<NotesModal>("Add Note", options, passedInVals);
               await UpdateAfterAck.InvokeAsync();
           }
           else
           {
               Toaster.Add("Select rows to add note", MatToastType.Primary, "No Rows Selected");
           }
        }

        /// <summary>
        /// Order is selection check, role check, then a Yes/No confirmation before the toggle runs.
        /// </summary>
        public async void LockOutCircuits()
        {
            if(SelectedRows.Count > 0)
            {
                var adminCheck = CheckUserRole();
                // A user who is neither Admin nor Manager gets no toast; the method just returns.
                if (!adminCheck.Result.IsInRole("Admin") && !adminCheck.Result.IsInRole("Manager"))
                {
                    return;
                }

                try
                {
                    string message = $"Change the circuit's Lockout status?";

                    // Button2 makes No the default answer, so a stray Enter does not change
                    // lockout state.
                    var result = await ModalDialog.ShowMessageBoxAsync("Lockout Status Change", message, MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button2);

                    if (result == MessageBoxDialogResult.Yes)
                    {
                        ChangeLockoutTagOutStatus();
                    }
                }
                catch (Exception ex)
                {
                    await HandleLockoutError(ex.Message);
                }
            }
            else
            {
                Toaster.Add("Select rows to add note", MatToastType.Primary, "No Rows Selected");
            }
        }

        /// <summary>
        /// Checks run in order: options for the first row's controller type, same controller type
        /// across rows, role, then the modal.
        /// </summary>
        public async void ForceOnCircuits()
        {
            if(SelectedRows.Count > 0)
            {
                var powerStateOptions = await GetPowerStateOptions();
                // An empty list also comes back when GetPowerStateOptions caught an error, after
                // it has already shown its own error toast.
                if (powerStateOptions.Count == 0)
                {
                    Toaster.Add("This controller does not support remote powerstate changes.", MatToastType.Primary, "Ineligible Controller Type");
                    return;
                }
                // Compares each row's ControllerType string with the first row's; one differing
                // row is enough to stop.
                var testCheck = SelectedRows.Any(x => x.ControllerType != SelectedRows.First().ControllerType);
                if (testCheck)
                {
                    Toaster.Add("Select rows must all have the same controller type to change power state", MatToastType.Primary, "Mismatching Controller Type");
                    return;
                }

                var adminCheck = CheckUserRole();
                if (!adminCheck.Result.IsInRole("Admin") && !adminCheck.Result.IsInRole("Manager"))
                {
                        return;
                }
                
                try
                {
                    ModalDialogOptions options = new ModalDialogOptions
                    {
                        Style = "liquid-modal-dialog alarm-modal-body",
                        BackgroundClickToClose = false
                    };

                    // The reload callback goes into the modal as "ReloadData", so this method does
                    // not call UpdateAfterAck after the dialog.
                    ModalDialogParameters passedInVals = new ModalDialogParameters
                    {
                        { "PowerStateOptions", powerStateOptions }, { "SelectedDashboardItems", SelectedRows},
                        { "ReloadData", UpdateAfterAck }
                    };

                    await ModalDialog.ShowDialogAsync<PowerStateModal>("Power State Modal", options, passedInVals);
                
                }
                catch (Exception ex)
                {
                    await HandlePowerStateError(ex.Message);
                }
            }
            else
            {
                Toaster.Add("Select rows to change power state", MatToastType.Primary, "No Rows Selected");
            }
        }

        /// <summary>
        /// Flips each selected circuit on its own: On becomes Off, and anything else becomes On, so
        /// a selection with mixed states flips in both directions at once.
        /// </summary>
        public async void ChangeLockoutTagOutStatus()
        {
                try
                {
                    foreach (var item in SelectedRows.Distinct())
                    {
                        // A value that does not parse counts as Off, so such a circuit is switched
                        // to On.
                        var previousValue = Enum.TryParse<LockoutTagOutValue>(item.LockoutTagOutValue, out var tmpStatusEnum) ? tmpStatusEnum : LockoutTagOutValue.Off;
                        var newValue = previousValue == LockoutTagOutValue.On ? LockoutTagOutValue.Off : LockoutTagOutValue.On;

                        await SettingsService.ChangeCircuitLockoutTagOutState(item.CircuitId, newValue);
                    }

                    // The OK-only warning appears only after every circuit update has returned
                    // without throwing.
                    var confirmed = await ModalDialog.ShowMessageBoxAsync("Warning", "This update only affects Genesis Server! Ensure circuit is physically Locked Out/Tagged Out before beginning maintenance!",
                        MessageBoxButtons.OK);
                    
                    // A copy is handed to the dashboard service before it is notified, because
                    // SelectedRows is cleared below.
                    AlarmsDashboardService.LockedOutCircuits = new List<DashboardViewItem>(SelectedRows);
                    AlarmsDashboardService.CircuitsLockedOut();

                    Toaster.Add("Lockout status updated successfully.", MatToastType.Success, "Success");
                    await UpdateAfterAck.InvokeAsync();
                }
                catch (Exception ex)
                {
                    // A throw partway through the loop leaves the earlier circuits already
                    // changed; the status is marked Failed and a re-render is queued through
                    // InvokeAsync.
                    UpdatingCircuitPowerState = UpdatingStatus.Failed;
                    await InvokeAsync(StateHasChanged);
                
                    Toaster.Add($"{ex.Message}", MatToastType.Primary, "Error");
                }

                // Runs on both success and failure, so the user must reselect rows afterwards.
                SelectedRows.Clear();
        }

        /// <summary>
        /// Direction is not reset when a different column is clicked: with column A at Desc,
        /// clicking column B gives Asc on B.
        /// </summary>
        protected async Task SortData(Enumerations.AlarmsDashboardColumns column)
        {
            sortDirection = sortDirection switch
            {
                SortDirection.Asc => SortDirection.Off,
                SortDirection.Desc => SortDirection.Asc,
                _ => SortDirection.Desc
            };

            if (sortDirection != SortDirection.Off)
                sortColumn = column;
            else
                sortColumn = Enumerations.AlarmsDashboardColumns.Empty;

            // The clicked column is sent even when the direction is Off, although sortColumn is
            // then Empty.
            await OnSort.InvokeAsync((column, sortDirection));
        }

        /// <summary>
        /// Awaits the cascading authentication state and returns its user principal for the role
        /// checks.
        /// </summary>
        private async Task<ClaimsPrincipal> CheckUserRole()
        {
            var user = (await AuthenticationStateTask).User;
            return user;
        }

        /// <summary>
        /// Wraps the clicked row in a single Alarm marked as an Activation so the alarm modal can
        /// show and act on it.
        /// </summary>
        protected async Task OnAlarmBadgeClicked(DashboardViewItem alarmItem)
        {
            var alarms = new List<Alarm> { new Alarm
            {
                DeviceId = alarmItem.CircuitId,
                DeviceIndex = alarmItem.DeviceIndex,
                Name = alarmItem.AlarmType.ToDescription(),
                State = alarmItem.AlarmState,
                AlarmAction = AlarmAction.Activation,
                Type = alarmItem.AlarmType
            } };

            var modalDisplayDetails = DetermineModalDisplayDetails(alarmItem);

            ModalDialogOptions options = new ModalDialogOptions
            {
               Style = "liquid-modal-dialog alarm-modal-body",
               BackgroundClickToClose = false
            };

            ModalDialogParameters passedInVals = new ModalDialogParameters
            {
               { "Alarms", alarms}, { "CircuitId", alarmItem.CircuitId },
               { "IconPath", modalDisplayDetails.Item1 }, {"AlarmFilter", alarmItem.AlarmType.ToString()}
            };

            await ModalDialog.ShowDialogAsync<AlarmModal>(modalDisplayDetails.Item2, options, passedInVals);
            await UpdateAfterAck.InvokeAsync();
        }

        /// <summary>
        /// Case-sensitive substring tests on the enum name, checked in order: a name containing
        /// both "ground" and "current" gets the ground icon and title.
        /// </summary>
        private (string, string) DetermineModalDisplayDetails(DashboardViewItem alarmItem)
        {
            if (alarmItem.AlarmType.ToString().Contains("ground"))
            {
                return ("/images/ground-current.png", "Ground Current Alarms");
            }
            if (alarmItem.AlarmType.ToString().Contains("current"))
            {
                return ("/images/current.png", "Current Alarms");
            }
            if (alarmItem.AlarmType.ToString().Contains("temp"))
            {
                return ("/images/thermometer.png", "Temperature Alarms");
            }
            return ("/images/bell.png", "Other Alarms");
        }

        /// <summary>
        /// forceLoad true makes the browser do a full page load instead of in-app navigation.
        /// </summary>
        public void NavigateToCircuit(DashboardViewItem alarmItem)
        {
            var panelId = alarmItem.PanelId;
            var circuitid = alarmItem.CircuitId;
            UriHelper.NavigateTo($"panel/{panelId}/circuit/{circuitid}", true);
        }

        /// <summary>
        /// Uses the first row's controller type for the whole selection, which ForceOnCircuits only
        /// checks for consistency after this call.
        /// </summary>
        private async Task<List<SettingOption>> GetPowerStateOptions()
        {
            try
            {
                // Enum.Parse throws on a name that DeviceType lacks; the catch below turns that
                // into a toast and an empty list.
                var deviceType = (DeviceType)Enum.Parse(typeof(DeviceType), SelectedRows.First().ControllerType);

                var options = await SettingsService.GetControllerSettingOptions(deviceType, "PowerState");

                // The TC1818 branch tests the ControllerType property, not the deviceType parsed
                // above.
                return ControllerType == DeviceType.TC1818 ? ProcessTC1818Options(options) : options;
            }
            catch (Exception ex)
            {
                Toaster.Add($"{ex.Message}",MatToastType.Primary,"Error");
                return new List<SettingOption>();
            }
        }

        /// <summary>
        /// With an empty suffix, every option value ends with "", so every option is promoted; any
        /// exception is printed and rethrown to GetPowerStateOptions.
        /// </summary>
        private List<SettingOption> ProcessTC1818Options(List<SettingOption> options)
        {
            try
            {
                var powerStateSuffix = "";
                UpdateOptionPromotion(options, powerStateSuffix);
                return options;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Changes the options in place, setting the flag true for values ending with the suffix
        /// and false for all others.
        /// </summary>
        private void UpdateOptionPromotion(List<SettingOption> options, string powerStateSuffix)
        {
            foreach (var option in options)
            {
                if (option.Value.ToString().EndsWith(powerStateSuffix))
                {
                    option.IsPromotedToUser = true;
                }
                else
                {
                    option.IsPromotedToUser = false;
                }
            }
        }

        /// <summary>
        /// The user sees a generic message, while the exception text goes only to the web console
        /// logger.
        /// </summary>
        private async Task HandleLockoutError(string errorMessage)
        {
            Toaster.Add("An error occurred while attempting to change the circuit status", MatToastType.Primary, "Error");
            await WebConsoleLogger.LogAsync(errorMessage);
        }

        private async Task HandlePowerStateError(string errorMessage)
        {
            Toaster.Add("An error occurred while attempting to change the powerstate status", MatToastType.Primary, "Error");
            await WebConsoleLogger.LogAsync(errorMessage);
        }
    }
}
