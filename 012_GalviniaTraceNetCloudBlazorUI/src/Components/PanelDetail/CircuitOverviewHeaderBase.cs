/*
 * Drives a circuit panel header. It mirrors the circuit held by CircuitDetailService, with its
 * alarms and its power-state and lockout/tagout settings, and lets Admin or Manager users change
 * those two settings after a confirmation dialog. Updates arrive through service events that
 * OnInitialized subscribes and Dispose removes, and also through a read of
 * CircuitDetailService.Circuit on each parameter set. Both paths go through UpdateDetails, which
 * then reloads the power-state options and alarms. Navigation starts the three services' timers on
 * the panel page and stops them elsewhere. Changes go through SettingsService, and their progress
 * is shown by UpdatingCircuitPowerState and by toasts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Pages;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;
using MatToastType = MatBlazor.MatToastType;
using Microsoft.AspNetCore.Mvc;
using MatBlazor;
using Blazor.ModalDialog;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using System.Security.Claims;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using ServiceStack;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail
{
	public class CircuitOverviewHeaderBase : ComponentBase, IDisposable
	{
		[Inject]
		protected IModalDialogService ModalDialog { get; set; } = null!;

		[Inject]
		protected ICircuitDetailService CircuitDetailService { get; set; } = null!;

		[Inject]
		protected ISettingsService SettingsService { get; set; } = null!;

		[Inject]
		protected IAlarmsService AlarmsService { get; set; } = null!;

		[Inject]
		protected IMatToaster Toaster { get; set; } = null!;

		[Inject]
		protected IWebConsoleLogger WebConsoleLogger { get; set; } = null!;

		[Inject]
		protected NavigationManager NavigationManager { get; set; } = null!;

		[Parameter]
		public EventCallback<NavigationOption> CircuitNavigated { get; set; }

		[CascadingParameter]
		private Task<AuthenticationState> AuthenticationStateTask { get; set; }

		#region CircutProperties
		protected int CircuitNumber { get; set; }
		protected string CircuitNumberDisplay { get; set; }
		protected string CircuitName { get; set; } = string.Empty;
		protected Guid CircuitId { get; set; }
		protected DeviceType CircuitType { get; set; } = DeviceType.None;
		protected DeviceType ControllerType { get; set; }
		protected string ProcessTag { get; set; } = string.Empty;
		protected double HeaterPercentage { get; set; }
		protected bool CommError { get; set; }
		protected EmbryxAlarmState CircuitOverviewAlarmState { get; set; }
		protected CircuitPowerStateSetting SelectedCircuitStatus { get; set; }
		/// <summary>
		/// Starts as AutoHeat until the first non-empty circuit view replaces it. On TC1818
		/// controllers its Value decides which power-state options are promoted.
		/// </summary>
		protected ConfigurationSetting CircuitStatus { get; set; } = new ConfigurationSetting { SettingEnum = EmbryxCircuitSetting.PowerState, Value = CircuitPowerStateSetting.AutoHeat.ToString() };
		protected ConfigurationSetting LockoutTagOutStatus { get; set; } = new ConfigurationSetting { SettingEnum = EmbryxCircuitSetting.LockoutTagOut };
		protected CustomModal CircuitStatusModal { get; set; }
		#endregion

		/// <summary>
		/// Holds the latest alarms for the current CircuitId. UpdateAlarms replaces the whole
		/// dictionary and reduces it to CircuitOverviewAlarmState.
		/// </summary>
		protected ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> Alarms { get; set; } = new ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>>();
		/// <summary>
		/// Drives the power-state progress display. ChangeCircuitStatus moves it through Updating
		/// to Updated or Failed, and a failed lockout/tagout change also sets it to Failed.
		/// </summary>
		protected UpdatingStatus UpdatingCircuitPowerState { get; set; } = UpdatingStatus.Updated;
		protected List<SettingOption> PowerStateOptions { get; set; } = new();

		protected override void OnInitialized()
		{
			CircuitDetailService.CircuitUpdated += OnCircuitUpdated;
			AlarmsService.AlarmUpdated += OnAlarmUpdated;
			SettingsService.SettingUpdated += OnSettingUpdated;
			NavigationManager.LocationChanged += OnLocationChanged;
		}

		private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
		{
			string currentUri = e.Location.Split("/")[3];
			if (currentUri.Equals("panel", StringComparison.InvariantCultureIgnoreCase))
			{
				StartTimers();
			}
			else
			{
				StopTimers();
			}
		}

		private void StartTimers()
		{
			CircuitDetailService.StartTimer();
			AlarmsService.StartTimer();
			SettingsService.StartTimer();
		}
		private void StopTimers()
		{
			CircuitDetailService.StopTimer();
			AlarmsService.StopTimer();
			SettingsService.StopTimer();
		}

		protected override async Task OnParametersSetAsync()
		{
			// This is necessary to be able to display circuit information when user switches from
			//  Panel->Component->Graph->Panel pages. Otherwise the Panel will be blank.
			await UpdateDetails(CircuitDetailService.Circuit);
		}

		protected async Task NavigateCircuitAsync(NavigationOption item)
		{
			await CircuitNavigated.InvokeAsync(item);
		}

		private async Task<List<SettingOption>> GetPowerStateOptions()
		{
			try
			{
				// The list depends on ControllerType, so it must be set before this runs;
				// UpdateDetails assigns it first.
				List<SettingOption> powerStateOptions = await SettingsService.GetControllerSettingOptions(ControllerType, "PowerState");
				if (ControllerType == DeviceType.TC1818)
				{
					return ProcessTC1818Options(powerStateOptions);
				}
				
				return powerStateOptions;
			}
			catch (Exception ex)
			{
				// Any failure is shown to the user and yields an empty list.
				// OnCircuitStatusButtonClicked reads an empty list as "power state not supported".
				Toaster.Add(ex.Message, MatToastType.Danger, "Error");
				return new List<SettingOption>();
			}
		}

		private List<SettingOption> ProcessTC1818Options(List<SettingOption> options)
		{
			try
			{
				var powerStateSuffix = GetPowerStateSuffix();
				UpdateOptionPromotion(options, powerStateSuffix);
				return options;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				// The exception is logged and rethrown, so GetPowerStateOptions turns it into an
				// error toast and an empty list.
				throw;
			}
		}

		private string GetPowerStateSuffix()
		{
			// An empty current status gives an empty suffix. EndsWith("") is true for every
			// string, so UpdateOptionPromotion then promotes every option.
			if (CircuitStatus.Value.IsNullOrEmpty())
			{
				return string.Empty;
			}

			try
			{
				var embryxEnum = Enum.Parse<CircuitPowerStateSetting>(CircuitStatus.Value);
				var displayName = embryxEnum.EmbryxEnumValueMetadata().DisplayName;
				// Takes the last space-separated word of the display name. For a two-word name "A
				// B" the suffix is "B".
				var suffix = displayName.Split(" ").LastOrDefault() ?? string.Empty;
				return suffix;
			}
			catch
			{
				// Unparsable or unknown status text falls back to an empty suffix instead of
				// failing the option load.
				return string.Empty;
			}
		}

		private void UpdateOptionPromotion(List<SettingOption> options, string powerStateSuffix)
		{
			foreach (var option in options)
			{
				// Marks an option as promoted only when its value text ends with the suffix from
				// the current power state; the flag is recomputed on every load.
				option.IsPromotedToUser = option.Value.ToString().EndsWith(powerStateSuffix);
			}
		}

		protected async void OnCircuitStatusSelected(dynamic value)
		{
			try
			{
				// The selection arrives as dynamic. It is cast to object first so that ToString is
				// bound normally and a null value gives null text.
				string? selectedText = ((object?)value)?.ToString();
				// Null or unknown text fails TryParse and ends the selection with a toast and a
				// log entry.
				if (!Enum.TryParse(selectedText, out CircuitPowerStateSetting parsedStatus))
				{
					await HandleSelectionError($"{value} is not a valid power state");
					return;
				}
				SelectedCircuitStatus = parsedStatus;
				MessageBoxDialogResult? result =  await ModalDialog.ShowMessageBoxAsync("Circuit Status Change", "Are you sure you want to change Circuit Status?");
				// The change is made only on an explicit Yes. ChangeCircuitStatus is not awaited
				// and reports its own outcome through toasts.
				if (result == MessageBoxDialogResult.Yes)
					ChangeCircuitStatus(SelectedCircuitStatus);
			}
			catch (Exception ex)
			{
				await HandleSelectionError(ex.Message);
			}

			async Task HandleSelectionError(string errorMessage)
			{
				// The toast always reports an invalid selection, while the log receives the
				// specific message or exception text.
				Toaster.Add($"{value} is not a valid selection", MatToastType.Danger, "Error");
				await WebConsoleLogger.LogAsync(errorMessage);
			}
		}

		protected async void OnLockoutTagOutButtonClicked()
		{
			var authState = CheckUserRole();
			// Reading Result waits on the cascading authentication task. Users outside the Admin
			// and Manager roles are returned silently, with no message.
			if (!authState.Result.IsInRole("Admin") && !authState.Result.IsInRole("Manager"))
				return;

			try
			{
				// A missing or unparsable current value counts as Off, so the toggle then proposes
				// On.
				LockoutTagOutValue currentLotoStatus = Enum.TryParse(LockoutTagOutStatus?.Value, out LockoutTagOutValue v) ? v : LockoutTagOutValue.Off;
				LockoutTagOutValue newLotoStatus = currentLotoStatus == LockoutTagOutValue.On ? LockoutTagOutValue.Off : LockoutTagOutValue.On;
				string promptMsg = newLotoStatus == LockoutTagOutValue.On ? "Lockout this circuit?" : "Reenable this circuit?";
				// The null check comes after the toggle is computed because only the dialog title
				// and the success toast need DisplayName.
				if (LockoutTagOutStatus == null) return;
				MessageBoxDialogResult? result = await ModalDialog.ShowMessageBoxAsync(LockoutTagOutStatus.DisplayName + " Status Change", promptMsg);
				if (result == MessageBoxDialogResult.Yes)
					ChangeLockoutTagOutStatus(newLotoStatus);
			}
			catch (Exception ex)
			{
				await HandleLockoutTagOutSelectionError(ex.Message);
			}
		}

		protected void OnCircuitStatusButtonClicked()
		{
			var authState = CheckUserRole();
			if (!authState.Result.IsInRole("Admin") && !authState.Result.IsInRole("Manager"))
				return;
			// PowerStateOptions is filled by UpdateDetails. An empty list means the options either
			// failed to load or the controller offers none.
			if(PowerStateOptions?.Any() == true)
				CircuitStatusModal.ShowModal();
			else
				Toaster.Add("This Controller does not support Power State changes.", MatToastType.Info, "Info");
		}

		public async void ChangeCircuitStatus(CircuitPowerStateSetting value)
		{
			try
			{
				// The flag is set and a render is requested through InvokeAsync before the call is
				// awaited, so the in-progress state is visible during the request.
				UpdatingCircuitPowerState = UpdatingStatus.Updating;
				await InvokeAsync(StateHasChanged);

				await SettingsService.ChangeCircuitPowerState(CircuitId, value);

				Toaster.Add("Circuit Status updated successfully.", MatToastType.Success, "Success");
				UpdatingCircuitPowerState = UpdatingStatus.Updated;
				await InvokeAsync(StateHasChanged);
			}
			catch (Exception ex)
			{
				// On failure the state is rendered before the toast is added, leaving the Failed
				// marker in place until the next change.
				UpdatingCircuitPowerState = UpdatingStatus.Failed;
				await InvokeAsync(StateHasChanged);
				Toaster.Add(ex.Message, MatToastType.Danger, "Error");
			}
		}

		public async void ChangeLockoutTagOutStatus(LockoutTagOutValue newValue)
		{
			try
			{
				await SettingsService.ChangeCircuitLockoutTagOutState(CircuitId, newValue);
				Toaster.Add(LockoutTagOutStatus.DisplayName + " updated successfully.", MatToastType.Success, "Success");
			}
			catch (Exception ex)
			{
				// A failed lockout/tagout change reuses the power-state flag to show the failure;
				// a success does not touch the flag.
				UpdatingCircuitPowerState = UpdatingStatus.Failed;
				await InvokeAsync(StateHasChanged);
				Toaster.Add(ex.Message, MatToastType.Danger, "Error");
			}
		}

		#region EventHandlers
		protected async Task OnCircuitUpdated(CircuitDetailView newCircuit)
		{
			// Details are refreshed first and rendered once afterwards. The render goes through
			// InvokeAsync because the event is raised by the service.
			await UpdateDetails(newCircuit);
			await InvokeAsync(StateHasChanged);
		}

		private async Task UpdateDetails(CircuitDetailView circuitDetails)
		{
			// A view with an empty CircuitId is ignored, so the header keeps its last circuit
			// instead of being blanked.
			if (circuitDetails.CircuitId != Guid.Empty)
			{
				CircuitId = circuitDetails.CircuitId;
				CircuitName = circuitDetails.CircuitName;
				CircuitType = circuitDetails.CircuitType;
				HeaterPercentage = Math.Round(circuitDetails.HeaterPercentage);
				ControllerType = circuitDetails.ControllerType;
				CircuitNumber = circuitDetails.CircuitNumber;
				CircuitNumberDisplay = circuitDetails.CircuitNumberDisplay;
				ProcessTag = circuitDetails.ProcessTag;
				CommError = circuitDetails.CommError;
				CircuitStatus = circuitDetails.CircuitStatus;
				// All fields, above all ControllerType and CircuitStatus, must be assigned before
				// the options load, because that load reads both. UpdateAlarms likewise depends on
				// the new CircuitId.
				LockoutTagOutStatus = circuitDetails.LockoutTagOut;

				PowerStateOptions = await GetPowerStateOptions();
				await UpdateAlarms();
			}
		}

		protected async Task OnAlarmUpdated(Alarm? alarm)
		{
			await WebConsoleLogger.LogAsync(("Circuit Overview Header", alarm?.Type));
			// A null alarm is treated as a general refresh. Otherwise only alarms whose DeviceId
			// matches the current circuit trigger a reload.
			if (alarm is null || alarm.DeviceId == CircuitId)
			{
				await UpdateAlarms();
				await InvokeAsync(StateHasChanged);
			}
		}

		private async Task UpdateAlarms()
		{
			// Fetches the alarms for the current CircuitId. Until the first non-empty circuit view
			// arrives, that id is Guid.Empty.
			Alarms = await AlarmsService.GetLatestCircuitAlarms(CircuitId);
			CircuitOverviewAlarmState = AlarmHelper.GetCircuitAlarmState(Alarms);
		}

		private async Task OnSettingUpdated(ConfigurationSetting newSetting)
		{
			await WebConsoleLogger.LogAsync(("Circuit Overview Header", newSetting.SettingType));
			switch (newSetting.SettingType)
			{
				case "PowerState":
					CircuitStatus = newSetting;
					break;
				case "LockoutTagOut":
					// Also writes the new value into the service's shared Circuit, so the next
					// OnParametersSetAsync, which reloads from that object, keeps the new
					// lockout/tagout state.
					CircuitDetailService.Circuit.LockoutTagOut = newSetting;
					LockoutTagOutStatus = newSetting;
					break;
				default:
					// Settings of any other type return here without causing a render.
					return;
			}
			await InvokeAsync(StateHasChanged);
		}
		#endregion

		private async Task<ClaimsPrincipal> CheckUserRole()
		{
			// Awaits the cascading authentication state. Both button handlers read this task's
			// Result to check roles.
			var authState = await AuthenticationStateTask;
			var user = authState.User;
			return user;
		}

		public void Dispose()
		{
			// Removes exactly the four handlers added in OnInitialized, so the services and
			// NavigationManager no longer call into this component after disposal.
			CircuitDetailService.CircuitUpdated -= OnCircuitUpdated;
			AlarmsService.AlarmUpdated -= OnAlarmUpdated;
			SettingsService.SettingUpdated -= OnSettingUpdated;
			NavigationManager.LocationChanged -= OnLocationChanged;
		}

		private async Task HandleLockoutTagOutSelectionError(string errorMessage)
		{
			// The toast shows a generic message built from DisplayName, and the exception text
			// goes only to the console log.
			Toaster.Add("An error occurred while attempting to change the " + LockoutTagOutStatus.DisplayName + " status", MatToastType.Danger, "Error");
			await WebConsoleLogger.LogAsync(errorMessage);
		}
	}
}
