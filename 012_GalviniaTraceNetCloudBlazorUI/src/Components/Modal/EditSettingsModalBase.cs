/*
 * Backs a dialog that edits a device's configuration settings, validating the pending list on each
 * change and submitting it on confirm. UpdateSetting sends the whole NewSettings list for
 * validation and replaces NewSettingsValidationErrors with the result. OnUpdateSettingsClicked
 * submits the list and closes the dialog with a true result on success; a validation exception
 * instead rebuilds the error map from the exception's Data entries. Both handlers are async void,
 * so they catch their own failures and report them through ErrorMessage, toasts and LoadingStatus.
 */
using System;
using System.Collections.Generic;
using Blazor.ModalDialog;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Modal
{
	public class EditSettingsModalBase : ComponentBase
	{
		[Inject]
		protected IModalDialogService ModalDialog { get; set; }

		[Inject]
		protected IMatToaster Toaster { get; set; }

		[Inject]
		protected ISettingsService SettingsService { get; set; }
		
		[Inject]
		protected IWebConsoleLogger WebConsoleLogger { get; set; }

		[Parameter]
		public  Guid DeviceId { get; set; }

		[Parameter]
		public  List<ConfigurationSetting> NewSettings { get; set; } = new List<ConfigurationSetting>();

		protected LoadingStatus LoadingStatus { get; set; }

		[Parameter]
		public Dictionary<string, List<string>> NewSettingsValidationErrors { get; set; } = new Dictionary<string, List<string>>();

		protected string ErrorMessage { get; set; } = string.Empty;

		/// <summary>
		/// Validation covers the full NewSettings list rather than only the changed setting.
		/// </summary>
		protected async void UpdateSetting(ConfigurationSetting newSetting)
		{
			ErrorMessage = string.Empty;

			try
			{
				NewSettingsValidationErrors = await this.SettingsService.ValidateCircuitSettings(this.DeviceId, this.NewSettings);
			}
			catch (Exception ex)
			{
				// On failure the previous validation errors stay in place.
				ErrorMessage = ex.Message;
			}

			await InvokeAsync(() => StateHasChanged());
		}

		protected async void OnUpdateSettingsClicked()
		{
			LoadingStatus = LoadingStatus.Loading;
			ErrorMessage = string.Empty;

			await InvokeAsync(() => StateHasChanged());
			try
			{
				await this.SettingsService.UpdateCircuitSettings(this.DeviceId, this.NewSettings);

				NewSettingsValidationErrors.Clear();
				Toaster.Add(
					"Setting updates have been requested.",
					MatToastType.Success,
					"Success");

				LoadingStatus = LoadingStatus.Loaded;
				
				// The dialog closes only on success; every catch below leaves it open with the
				// errors shown.
				this.ModalDialog.Close(true, null);
				this.ModalDialog = null;
			}
			catch (TraceNetCloudValidationException vex)
			{
				await WebConsoleLogger.LogAsync($"{vex.Message}{Environment.NewLine}{vex.StackTrace}");
				NewSettingsValidationErrors.Clear();

				// Each Data key is mapped through ParseErrorKey, and messages whose keys parse to
				// the same name are grouped in one list; null keys or values are skipped.
				foreach (var key in vex.Data.Keys)
				{
					if (key != null && vex.Data[key] != null)
					{
						var parsedKey = SettingsService.ParseErrorKey(key.ToString());

						if (!NewSettingsValidationErrors.ContainsKey(parsedKey))
						{
							NewSettingsValidationErrors.Add(parsedKey, new List<string>());
						}

						NewSettingsValidationErrors[parsedKey].Add(vex.Data[key].ToString());
					}
				}

				LoadingStatus = LoadingStatus.Failed;
				ErrorMessage = vex.Message;
				Toaster.Add(
					vex.Message,
					MatToastType.Danger,
					"Error");
			}
			catch (TraceNetCloudException tncEx)
			{
				// Logs the inner exception's message and stack when there is one, while the user
				// sees the outer message.
				await WebConsoleLogger.LogAsync($"{tncEx.InnerException?.Message ?? tncEx.Message}{Environment.NewLine}{tncEx.InnerException?.StackTrace ?? tncEx.StackTrace}");
				LoadingStatus = LoadingStatus.Failed;
				ErrorMessage = tncEx.Message;
				Toaster.Add(
					tncEx.Message,
					MatToastType.Danger,
					"Error");
			}
			catch (Exception ex)
			{				
				await WebConsoleLogger.LogAsync($"{ex.Message}{Environment.NewLine}{ex.StackTrace}");
				LoadingStatus = LoadingStatus.Failed;
				ErrorMessage = ex.Message;
				Toaster.Add(
					ex.Message,
					MatToastType.Danger,
					"Error");
			}
			finally
			{
				// Runs on every path, so the final LoadingStatus and errors are always rendered.
				await InvokeAsync(() => StateHasChanged());
			}
		}

		protected void OnCancel()
		{
			// Closes with a false result; the null check covers the field being cleared after a
			// successful save.
			ModalDialog?.Close(false, null);
		}
	}
}
