/*
 * Backs a settings editing form: it groups configuration settings, file uploaders and select lists
 * into named categories, tracks edits, and drives card add, remove and replace requests. Each
 * parameter update rebuilds SettingCategories and CategoryKeys from NewSettings, FileUploaders and
 * SelectLists. Edits go through OnSettingChange, which updates NewSettings in place and notifies
 * the parent by callback. Card changes are checked by CardManagementOperationNotPossible before
 * the T2000CardReplaced callback receives the serial numbers. Select list actions run in the
 * background while IsStartingFirmwareUpdate is set.
 */
using Blazor.ModalDialog;
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using ServiceStack;
using System.Linq;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using MatBlazor;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using SettingCategory = Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.SettingCategory;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class SettingsFormBase : ComponentBase
    {
        [Inject]
        protected IModalDialogService ModalDialog { get; set; } = null!;

        [Inject]
        protected IMatToaster Toaster{ get; set; } = null!;

        [Parameter]
        public NodeData SelectedItem { get; set; } = null!;

        [Parameter]
        public NodeData Data{ get; set; } = null!;

        [Parameter]
        public List<ConfigurationSetting> NewSettings { get; set; } = null!;

        [Parameter]
        public HashSet<string> AssignedSerialNumbers { get; set; } = null!;

        [Parameter]
        public Action<(string, string)> T2000CardReplaced { get; set; } = null!;

        [Parameter]
        public List<FileUploadObject> FileUploaders { get; set; } = new List<FileUploadObject>();

        [Parameter]
        public List<SelectListObject> SelectLists { get; set; } = new List<SelectListObject>();

        [Parameter]
        public List<SerialNumberMapping> InstalledDevices { get; set; } = new List<SerialNumberMapping>();

        [Parameter] 
        public Dictionary<string, List<string>> ValidationErrors { get; set; } = new Dictionary<string, List<string>>();

        [Parameter]
        public Action<ConfigurationSetting>? UpdateSetting { get; set; }

        [Parameter]
        public EventCallback<List<ConfigurationSetting>> NewSettingsChanged { get; set; }

        [Parameter]
        public Action OnActionComplete { get; set; } = null!;

        [Parameter]
        public EventCallback OnNetworkStopFirmwareRefresh { get; set; }

        [Parameter]
        public bool EditDisabled { get; set; }

        [Parameter]
        public bool CardManagementOperationIsProcessing { get; set; }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads: processing, or (Replace or Add,
        /// and the added serial is already installed, empty or "0"), or (Replace or Remove, and the
        /// removed serial is empty, "0" or still assigned). Example: Replace with an unassigned
        /// removed "100" and an uninstalled added "200" gives false; changing the added serial to
        /// "0" gives true.
        /// </summary>
        protected bool CardManagementOperationNotPossible =>
            CardManagementOperationIsProcessing ||
            ((CardManagementOperation == global::CardManagementOperation.Replace || CardManagementOperation == global::CardManagementOperation.Add)
            && (InstalledDevices.Any(id=> id.SerialNumber == AddedCardSerialNumber) || AddedCardSerialNumber.IsNullOrEmpty() || AddedCardSerialNumber == "0")
            || (CardManagementOperation == global::CardManagementOperation.Replace || CardManagementOperation == global::CardManagementOperation.Remove )
            && (RemovedCardSerialNumber.IsNullOrEmpty() || RemovedCardSerialNumber == "0" || AssignedSerialNumbers.Contains(RemovedCardSerialNumber)));
        
        protected global::CardManagementOperation CardManagementOperation { get; set; }
        protected void HandleAddedCardSerialNumberInput(ChangeEventArgs e)
        {
            // A null input value becomes an empty string, which the check above rejects for Add
            // and Replace.
            AddedCardSerialNumber = e.Value?.ToString() ?? string.Empty;
        }
        protected void OnCardManagementOperation()
        {
            if (CardManagementOperationNotPossible)
            {
                ModalDialog.ShowMessageBoxAsync("Unable to process card change",
                    "Please check the card serial numbers and try again",
                    MessageBoxButtons.OK,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            // Setting this flag makes CardManagementOperationNotPossible true, which blocks a
            // second request until a new parameter value resets it.
            CardManagementOperationIsProcessing = true;
            // Replace sends both serials. Remove sends null as the added serial, and Add sends
            // null as the removed one.
            switch (CardManagementOperation)
            {
                case global::CardManagementOperation.Replace:
                    T2000CardReplaced.Invoke((RemovedCardSerialNumber, AddedCardSerialNumber));
                    break;
                case global::CardManagementOperation.Remove:
                    T2000CardReplaced.Invoke((RemovedCardSerialNumber, null));
                    break;
                case global::CardManagementOperation.Add:
                    T2000CardReplaced.Invoke((null, AddedCardSerialNumber));
                    break;
            }
        }

        /// <summary>
        /// Holds every enum value, ordered by underlying value.
        /// </summary>
        public global::CardManagementOperation[] CardManagementOperationValues { get; } = Enum.GetValues<global::CardManagementOperation>();

        protected Dictionary<string, Models.SettingCategory>? SettingCategories { get; set; } =
            new Dictionary<string, Models.SettingCategory>();

        protected List<string> CategoryKeys  { get; set; } = new List<string>();

        protected string RemovedCardSerialNumber { get; set; } = string.Empty;

        protected string AddedCardSerialNumber { get; set; } = string.Empty;

        protected bool CardManagementCollapsed;

        protected bool FirmwareCollapsed = true;

        protected bool IsStartingFirmwareUpdate = false;

        protected override void OnParametersSet()
        {
            // A fresh dictionary is built each time, so categories from an earlier parameter set
            // never linger.
            SettingCategories = new Dictionary<string, Models.SettingCategory>();

            foreach (var setting in NewSettings)
            {
                // A null or empty category name puts the item under the Network category's display
                // name. The uploader and select list loops below apply the same rule.
                var key = setting.SettingCategory.IsNullOrEmpty()
                    ? SettingCategory.Network.DisplayName()
                    : setting.SettingCategory;

                if (!SettingCategories.ContainsKey(key))
                {
                    var category = new Models.SettingCategory();
                    category.Settings.Add(setting);
                    SettingCategories.Add(key, category);
                }
                else
                {
                    SettingCategories[key].Settings.Add(setting);
                }

                // Null values are replaced with an empty string on the caller's own setting
                // objects, so the form always binds to a non-null value.
                if (setting.Value == null)
                {
                    setting.Value = string.Empty;
                }
            }

            foreach (var fileUploader in FileUploaders)
            {
                var key = fileUploader.Category.IsNullOrEmpty()
                    ? SettingCategory.Network.DisplayName()
                    : fileUploader.Category;

                if (!SettingCategories.ContainsKey(key))
                {
                    var category = new Models.SettingCategory();
                    category.FileUploaders.Add(fileUploader);
                    SettingCategories.Add(key, category);
                }
                else
                {
                    SettingCategories[key].FileUploaders.Add(fileUploader);
                }
            }

            foreach (var selectList in SelectLists)
            {
                var key = selectList.Category.IsNullOrEmpty()
                    ? SettingCategory.Network.DisplayName()
                    : selectList.Category;

                if (!SettingCategories.ContainsKey(key))
                {
                    var category = new Models.SettingCategory();
                    category.SelectLists.Add(selectList);
                    SettingCategories.Add(key, category);
                }
                else
                {
                    SettingCategories[key].SelectLists.Add(selectList);
                }
            }

            foreach (var category in SettingCategories.Values)
            {
                // OrderBy is stable, so settings that share a DisplayOrder keep their NewSettings
                // order.
                category.Settings = category.Settings.OrderBy(setting => setting.DisplayOrder).ToList();
            }

            // Key order is DataMeasurement first if present, then the other categories in
            // dictionary enumeration order, then Network last if present. For example, keys
            // Network, X, DataMeasurement give DataMeasurement, X, Network.
            CategoryKeys = new List<string>();
            if (SettingCategories.ContainsKey(SettingCategory.DataMeasurement.DisplayName()))
            {
                CategoryKeys.Add(SettingCategory.DataMeasurement.DisplayName());
            }

            CategoryKeys.AddRange(SettingCategories.Keys.Except(new[]
            { 
                SettingCategory.DataMeasurement.DisplayName(),
                SettingCategory.Network.DisplayName() 
            }).ToList());

            if (SettingCategories.ContainsKey(SettingCategory.Network.DisplayName()))
            {
                CategoryKeys.Add(SettingCategory.Network.DisplayName());
            }
        }

        /// <summary>
        /// Requests a re-render, then raises OnNetworkStopFirmwareRefresh for the parent.
        /// </summary>
        protected async void Refresh()
        {
            InvokeAsync(StateHasChanged);
            await OnNetworkStopFirmwareRefresh.InvokeAsync();
        }

        protected List<string> GetSettingValidationErrors(ConfigurationSetting setting)
        {
            // For index 0, a key of the bare SettingType is tried first. Otherwise, or if that key
            // is absent, the key is SettingType:Index; a type X at index 2 looks up "X:2". No
            // match returns a new empty list.
            if (setting.Index == 0 && ValidationErrors.TryGetValue(setting.SettingType, out var errors)) return errors;
            var index = $"{setting.SettingType}:{setting.Index}";
            return ValidationErrors.TryGetValue(index, out var indexErrors) ? indexErrors : new();
        }

        protected void OnSettingChange(ConfigurationSetting setting)
        {
            // Settings are matched by SettingType and Index. SingleOrDefault throws if two entries
            // share both.
            var changedSetting = NewSettings.SingleOrDefault(s => s.SettingType == setting.SettingType && s.Index == setting.Index);
            // An existing setting with the same type and index takes the new value in place.
            // Otherwise the incoming object itself is appended.
            if (changedSetting != null)
            {
                changedSetting.Value = setting.Value;
            }
            else
            {
                NewSettings.Add(setting);
            }

            // The parent is told through NewSettingsChanged, then through UpdateSetting if it is
            // set. The re-render is queued on a background task.
            NewSettingsChanged.InvokeAsync(NewSettings);

            UpdateSetting?.Invoke(setting);

            Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        protected async Task OnSelectListItemClick(SelectListItem item, SelectListObject listObject)
        {
            // The confirmation defaults to No (Button2), and only Yes starts the action.
            var response = await ModalDialog.ShowMessageBoxAsync(listObject.Label,
                "Are you sure you want to apply "+item.Label+"?",
                MessageBoxButtons.YesNo,
                MessageBoxDefaultButton.Button2);

            if (response == MessageBoxDialogResult.Yes)
            {
                // The action runs on a background task, so this handler returns without waiting.
                // IsStartingFirmwareUpdate stays true until Test clears it.
                Task.Run(async () => { await Test(item, listObject); });
                IsStartingFirmwareUpdate = true;
            }
        }

        /// <summary>
        /// Calls the select list's action with the item's label and value. A failure shows a danger
        /// toast with the exception message instead of propagating. The flag is cleared whether or
        /// not the action failed, and the short delay yields before re-rendering.
        /// </summary>
        protected async Task Test(SelectListItem item, SelectListObject listObject)
        {
            try
            {
                await listObject.SelectAction(item.Label, item.Value);
            }
            catch (Exception e)
            {
                Toaster.Add(item.Label + " failed. " + e.Message, MatToastType.Danger, "Error");
            }
            IsStartingFirmwareUpdate = false;
            await Task.Delay(1);
            InvokeAsync(StateHasChanged);
        }

        protected Dictionary<string, object> GetOptionalParams()
        {
            // Only non-null values are added, so the receiving component gets just the parameters
            // that are available.
            var parameters = new Dictionary<string, object>();
            if (UpdateSetting != null)
            {
                parameters.Add(nameof(UpdateSetting), UpdateSetting);
            }

            if (SelectedItem != null)
            {
                // The "N" format writes the Guid as 32 hex digits without hyphens.
                parameters.Add("SelectedItemId", SelectedItem.Id.ToString("N"));
            }

            return parameters;
        }
    }
}
