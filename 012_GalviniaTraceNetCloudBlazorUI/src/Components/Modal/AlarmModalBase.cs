/*
 * Backs a modal dialog that lists a circuit's alarms, lets the user acknowledge or clear them one
 * at a time or all at once, and records a note with each action. On initialization it drops
 * NA-state alarms, seeds a default note per alarm type in AlarmNotes, and subscribes to
 * AlarmsService updates; each update reloads alarms from the service and re-seeds any note the
 * user has not edited. Every action goes through SaveNote first, which saves only edited notes and
 * blocks the action when the server settings require a note; only then is the acknowledge or clear
 * request sent. AlarmNotes, CircuitId and ErrorMessage are shared by all these paths, and Dispose
 * removes the update handler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazor.ModalDialog;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using ServiceStack;
using Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Modal
{
	public class AlarmModalBase : ComponentBase, IDisposable
	{
		[Inject]
		protected IModalDialogService ModalDialogService { get; set; }

		[Inject]
		protected IAlarmActionService AlarmActionService { get; set; }

		[Inject]
		protected IAlarmsService AlarmsService { get; set; }

		[Inject]
		protected INoteService NoteService { get; set; }

		[Inject]
		protected IMatToaster Toaster { get; set; }
		[Inject]
		protected IUserProvider UserProvider { get; set; }
		[Inject]
		protected IWebConsoleLogger WebConsoleLogger { get; set; }
		[Inject]
		protected IGenesisServerSettingsProvider GenesisServerSettingsProvider { get; set; }
		[Inject]
		protected AlarmEventHub AlarmEventHub { get; set; }

		[Parameter]
		public  string AlarmFilter { get; set; } = string.Empty;

		[Parameter]
		public  List<string> ExclusionList { get; set; } = new List<string>();

		[Parameter]
		public  List<Alarm> Alarms { get; set; }

		[Parameter]
		public  List<Alarm> AlarmsWithIndex { get; set; }

		[Parameter]
		public  Guid CircuitId { get; set; }

		[Parameter]
		public  string IconPath { get; set; }

		protected bool DisableActions { get; set; }

		/// <summary>
		/// Calls the settings provider on each access; when true, SaveNote refuses any action whose
		/// note is missing or still default text.
		/// </summary>
		protected bool NoteRequired { get => GenesisServerSettingsProvider.GetConfigSettings().BlazorUISettings.AlarmNoteRequired; }

		/// <summary>
		/// Keyed by alarm type only, so alarms of the same type on different device indexes share
		/// one note entry.
		/// </summary>
		protected Dictionary<EmbryxAlarmType, DeviceNotesViewItem> AlarmNotes { get; set; } = new Dictionary<EmbryxAlarmType, DeviceNotesViewItem>();

		protected string ErrorMessage { get; set; } = string.Empty;

		protected override void OnInitialized()
		{
			// The handler subscribed here is removed in Dispose when the dialog closes.
			AlarmsService.AlarmUpdated += OnAlarmUpdated;

			// Filter out alarm items with a state of NA
			Alarms = Alarms
				.Where(a => a.State != EmbryxAlarmState.NA)
				.ToList();

			// Gives every listed alarm a note entry before any update or action, so SaveNote and
			// the refresh logic always find one.
			foreach (var alarm in Alarms)
			{
				AddAlarmNote(alarm);
			}
		}

		private async Task OnAlarmUpdated(Alarm alarm)
		{
			// Reloads the whole filtered list from the service instead of merging in only the
			// alarm passed to the handler.
			Alarms = await GetLatestAlarms();

			// InvokeAsync dispatches the note changes and the re-render onto the renderer's
			// synchronization context.
			await InvokeAsync(() =>
			{
				// Re-seeds only when the type has no note or its text is still a default, so typed
				// text survives while the default follows the new state, e.g. "X Set Alarm: "
				// becomes "X Pending Alarm: ".
				foreach (var latest in Alarms.Where(a => !AlarmNotes.TryGetValue(a.Type, out var note) || IsDefaultNoteText(a, note.NoteText)))
				{
					AddAlarmNote(latest);
				}

				StateHasChanged();
			});
		}

		private async Task<List<Alarm>> GetLatestAlarms(bool allAlarms = false)
		{
			var alarms = await AlarmsService.GetLatestCircuitAlarms(CircuitId);

			if (!alarms.Any())
			{
				return new List<Alarm>();
			}

			// Prefix matches use case-insensitive current-culture comparison, and a key matching
			// any ExclusionList prefix is dropped even if it also matches AlarmFilter.
			var includedAlarms = alarms.Where(alarm => !ExclusionList.Any(a => alarm.Key.StartsWith(a, StringComparison.CurrentCultureIgnoreCase)));

			if (!allAlarms)
			{
				includedAlarms = includedAlarms.Where(alarm => alarm.Key.StartsWith(AlarmFilter, StringComparison.CurrentCultureIgnoreCase));
			}
			

			// Flattens each key's per-index alarms into new Alarm objects whose Name comes from
			// the type's description, so changing their State does not alter the objects the
			// service returned.
			return includedAlarms
				.SelectMany(a => a.Value.Values)
				.Where(a => a.State != EmbryxAlarmState.NA)
				.Select(alarm => new Alarm
			{
				Name = alarm.Type.ToDescription(),
				State = alarm.State,
				Type = alarm.Type,
				DeviceIndex = alarm.DeviceIndex,
				AlarmAction = alarm.AlarmAction
			})
				.Where(a => a.State != EmbryxAlarmState.NA)
				.ToList();
		}

		private static Alarm GetHighestAlarmState(ConcurrentDictionary<byte, Alarm> alarms)
		{
			if (!alarms.IsEmpty)
			{
				// Only a strictly greater State replaces the current pick, so on ties the earlier
				// alarm wins; the empty case is handled separately because Aggregate throws on an
				// empty sequence.
				return alarms.Values.Aggregate((highest, next) => next.State.CompareTo(highest.State) <= 0 ? highest : next);
			}
			else
			{
				return new Alarm();
			}
		}

		/// <summary>
		/// The dialog closes with a true result only when every Set alarm's action succeeded;
		/// otherwise it stays open with ErrorMessage and toasts shown.
		/// </summary>
		protected async void OnInvokeActionAllClick()
		{
			var ackSuccess = await TryAckAllAsync();

			if (ackSuccess)
			{
				this.ModalDialogService.Close(true, null);
			}
		}
		
		protected async void OnInvokeActionAllCircuitAlarmsClick()
		{
			var ackSuccess = await TryAckAllCircuitAlarmsAsync();

			if (ackSuccess)
			{
				this.ModalDialogService.Close(true, null);
			}
		}
		

		private async Task<bool> TryAckAllAsync()
		{
			// Prefers AlarmsWithIndex when the parent supplied it, otherwise the NA-filtered
			// Alarms.
			var alarmsToProcess = this.AlarmsWithIndex == null ? this.Alarms : this.AlarmsWithIndex;

			// Filter out alarm items that already acknowledge
			var tasks = alarmsToProcess.Where(a => a.State == EmbryxAlarmState.Set).Select(alarm => Task.FromResult(InvokeAction(alarm)));

			// Actions run one after another on the caller's thread, as they share CircuitId,
			// AlarmNotes and ErrorMessage.
			var results = await Task.WhenAll(tasks);

			// All returns true on an empty sequence, so with no Set alarms the dialog closes at
			// once.
			return results.All(result => result);
		}
		
		
		private async Task<bool> TryAckAllCircuitAlarmsAsync()
		{
			// Passes allAlarms so AlarmFilter is ignored and every non-excluded alarm on the
			// circuit is processed, not only those shown here.
			var alarmsToProcess =  await GetLatestAlarms(true);

			// Filter out alarm items that already acknowledge
			var tasks = alarmsToProcess.Where(a => a.State == EmbryxAlarmState.Set).Select(alarm => Task.FromResult(InvokeAction(alarm)));

			var results = await Task.WhenAll(tasks);

			return results.All(result => result);
		}

		protected async void OnInvokeActionClick(Alarm alarm)
		{
			await InvokeActionClick(alarm);
		}

		private async Task InvokeActionClick(Alarm alarm)
		{
			// Renders the disabled state before the action runs and re-enables afterwards;
			// clearing ErrorMessage hides an earlier failure.
			DisableActions = true;
			ErrorMessage = "";
			await InvokeAsync(() => StateHasChanged());

			InvokeAction(alarm);

			DisableActions = false;
			await InvokeAsync(() => StateHasChanged());
		}

		private bool InvokeAction(Alarm alarm)
		{
			// A failed note save, or a missing note when one is required, stops the action before
			// any request is sent.
			var success = SaveNote(alarm);

			if (success)
			{
				switch (alarm.AlarmAction)
				{
					case AlarmAction.Acknowledge:							
						// When no circuit was given, the alarm's DeviceId becomes the CircuitId
						// used by AckAlarm and by later note saves.
						CircuitId = (CircuitId == Guid.Empty) ? CircuitId = alarm.DeviceId : CircuitId;

						AckAlarm(alarm.Type, alarm.DeviceIndex);

						// Marks the local alarm Pending right away and re-seeds its note with the
						// Pending default text.
						alarm.State = EmbryxAlarmState.Pending;

						AddAlarmNote(alarm);
						break;

					case AlarmAction.Clear:
						ClearAlarm(alarm.Type, alarm.DeviceIndex);
						AddAlarmNote(alarm);
						break;
					// Any other action saves the note, sends nothing and still returns true.
					default: break;
				}

				return true;
			}

			return false;
		}

		private void AckAlarm(EmbryxAlarmType alarmType, int deviceIndex)
		{
			// Send failures are shown in a toast and logged rather than thrown, so InvokeAction
			// still returns true after a failed request.
			try
			{
				this.AlarmActionService?.AcknowledgeAlarm(this.CircuitId, deviceIndex, alarmType);
			}
			catch (Exception x)
			{
				this.Toaster.Add(
					$"Failed to send Acknowledge request for {alarmType}.\n{x.Message}",
					MatToastType.Danger,
					"Acknowledge request failed");

				WebConsoleLogger.Log(x);
			}
		}

		private void ClearAlarm(EmbryxAlarmType alarmType, int deviceIndex)
		{
			try
			{
				this.AlarmActionService?.ClearAlarm(this.CircuitId, deviceIndex, alarmType);
			}
			catch (Exception ex)
			{
				this.Toaster.Add(
					$"Failed to send Clear request for {alarmType}.\n{ex.Message}",
					MatToastType.Danger,
					"Clear request failed");
			}
		}

		private bool SaveNote(Alarm alarm)
		{
			ErrorMessage = "";
			try
			{
				// Do not add default alarm note text
				if (AlarmNotes.TryGetValue(alarm.Type, out DeviceNotesViewItem alarmNote)
					&& !IsDefaultNoteText(alarm, alarmNote.NoteText))
				{
					AddNote note = new() { DeviceId = (CircuitId == Guid.Empty) ? alarm.DeviceId : CircuitId, NoteText = AlarmNotes[alarm.Type].NoteText };

					// A failing AddNote throws before the success toast.
					NoteService.AddNote(note);
					Toaster.Add("Alarm note saved!", MatToastType.Success, "Note Saved");
				}
				else
				{
					if (NoteRequired)
					{
						ErrorMessage = "Note required to acknowledge/clear alarm";
						Toaster.Add("Note required to acknowledge/clear alarm", MatToastType.Danger, "Error");

						return false;
					}
				}
			}
			catch (Exception ex)
			{
				ErrorMessage = ex.Message;

				// Displays an error toast
				Toaster.Add(ex.Message, MatToastType.Danger, "Error");

				return false;
			}

			return true;
		}

		private void AddAlarmNote(Alarm alarm)
		{
			var createdBy = UserProvider.GetUserName();
			var createdDate = DateTimeOffset.UtcNow;

			var alarmNote = new DeviceNotesViewItem
			{
				CreatedBy = createdBy,
				CreatedDateUTC = createdDate,
				LastUpdatedBy = createdBy,
				LastUpdatedDateUTC = createdDate,
				NoteText = $"{alarm.Name} {alarm.State} Alarm: "
			};

			AlarmNotes[alarm.Type] = alarmNote;
		}

		private void UpdateAlarmNote(Alarm alarm)
		{
			if (AlarmNotes.ContainsKey(alarm.Type))
			{
				AlarmNotes.Remove(alarm.Type);
			}

			AddAlarmNote(alarm);
		}

		private static bool IsDefaultNoteText(Alarm alarm, string noteText)
		{
			// Text counts as default when it matches the pattern for any state, not only the
			// current one, so a note seeded while Set stays default after the alarm turns Pending;
			// any added text makes it non-default.
			return Enum.GetValues(typeof(EmbryxAlarmState)).Cast<EmbryxAlarmState>().Any(state => noteText == $"{alarm.Name} {state} Alarm: ");
		}

		public void Dispose()
		{
			// Without this the service would keep calling OnAlarmUpdated on the component after it
			// is gone.
			AlarmsService.AlarmUpdated -= OnAlarmUpdated;
		}
	}
}
