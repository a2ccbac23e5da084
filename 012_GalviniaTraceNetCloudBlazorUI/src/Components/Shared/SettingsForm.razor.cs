/*
 * Builds the editable settings form from state held in SettingsFormBase. For each key in
 * CategoryKeys it renders a collapsible section holding one SettingFormInputItem per setting, a
 * FileUpload per uploader and a list box per non-empty select list, and after all categories it
 * adds a Card Management section when InstalledDevices has entries. Label clicks flip Collapsed
 * flags, and the card-management controls write back to CardManagementOperation,
 * RemovedCardSerialNumber and AddedCardSerialNumber, which the next render reads. Setting edits,
 * uploads, list clicks and the card submit go to UpdateSetting, OnActionComplete,
 * OnSelectListItemClick and OnCardManagementOperation.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public class SettingsForm : SettingsFormBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sequence numbers repeat for every category because they mark a position in the
            // markup, not an iteration; Blazor's diff relies on each number staying tied to one
            // spot, so edits here must keep them constant and distinct.
            foreach (string categoryKey in CategoryKeys)
            {

                // The flag is read once per category before the label is built; the click handler
                // sets the opposite of this snapshot, so two clicks handled before a re-render
                // both set the same value instead of flipping twice.
                bool collapsed = SettingCategories[categoryKey].Collapsed;

                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "setting-category");

                __builder.OpenElement(2, "label");
                // When the section is open the label gets mdi-rotate-90, turning the menu-right
                // arrow by 90 degrees; when collapsed the extra class is an empty string.
                __builder.AddAttribute(3, "class", "setting-category-label mdi mdi-menu-right " + ((collapsed) ? "" : "mdi-rotate-90"));

                // categoryKey is the per-iteration foreach variable, so each label's handler
                // toggles its own category and not the last one in the loop.
                __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, ()
                    => {
                        SettingCategories[categoryKey].Collapsed = !collapsed;
                    }));

                __builder.AddContent(5, categoryKey);
                __builder.CloseElement();

                // Reads the flag again rather than the local; within a single render both hold the
                // same value.
                if (!SettingCategories[categoryKey].Collapsed)
                {
                    // The CT1 circuit setting, matched by comparing SettingType with the enum
                    // member's name, is kept only when its Options collection is non-null and has
                    // at least one entry; every other setting passes. For example, CT1 with
                    // Options null or empty gets no input, while CT1 with two options renders
                    // normally.
                    foreach (ConfigurationSetting setting in SettingCategories[categoryKey].Settings.Where(delegate (ConfigurationSetting setting)
                    {
                        if (setting.SettingType == (TraceNetCloud.Dalrevik.Enumerations.Settings.EmbryxCircuitSetting.CT1).ToString())
                        {
                            var options = setting.Options;
                            return options != null && options.Any();
                        }
                        else
                        {
                            return true;
                        }
                    }))
                    {

                        // Each kept setting becomes a SettingFormInputItem that receives the
                        // setting, the UpdateSetting handler, its validation errors, the selected
                        // item's id and the EditDisabled flag.
                        __builder.OpenComponent<Galvinia.TraceNetCloud.BlazorUI.Components.Shared.SettingFormInputItem>(6);

                        __builder.AddComponentParameter(7, "Setting", RuntimeHelpers.TypeCheck<Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models.ConfigurationSetting>(setting));

                        __builder.AddComponentParameter(8, "UpdateSetting", (object)UpdateSetting);

                        __builder.AddComponentParameter(9, "ValidationErrors", RuntimeHelpers.TypeCheck<System.Collections.Generic.List<string>>(GetSettingValidationErrors(setting)));

                        // SelectedItem is copied to a local so the null check and the Id read
                        // below work on the same instance.
                        NodeData selectedItem = SelectedItem;

                        string selectedItemId;
                        // With nothing selected the child gets a null id; otherwise it gets the Id
                        // formatted with the "N" format string.
                        if (selectedItem == null)
                        {
                            selectedItemId = null;
                        }
                        else
                        {

                            selectedItemId = selectedItem.Id.ToString("N");
                        }
                        __builder.AddComponentParameter(10, "SelectedItemId", RuntimeHelpers.TypeCheck<string>(selectedItemId));
                        __builder.AddComponentParameter(11, "EditDisabled", RuntimeHelpers.TypeCheck<bool>(EditDisabled));
                        __builder.CloseComponent();
                    }
                    // One FileUpload per uploader, each wrapped in a form-group div; uploaders
                    // render whenever the category is expanded, regardless of the settings filter
                    // above.
                    foreach (FileUploadObject uploader in SettingCategories[categoryKey].FileUploaders)
                    {
                        __builder.OpenElement(12, "div");
                        __builder.AddAttribute(13, "class", "form-group setting");
                        __builder.OpenComponent<FileUpload>(14);
                        __builder.AddComponentParameter(15, "FileUploader", RuntimeHelpers.TypeCheck<FileUploadObject>(uploader));

                        // Refresh is wrapped in an EventCallback that targets this component and
                        // passed as the network-stop firmware refresh hook, while OnActionComplete
                        // is passed through as the upload-complete callback.
                        __builder.AddComponentParameter(16, "OnNetworkStopFirmwareRefresh",
                            RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create((object)this, Refresh)));

                        __builder.AddComponentParameter(17, "SelectedItem",
                            RuntimeHelpers.TypeCheck<NodeData>(SelectedItem));

                        __builder.AddComponentParameter(18, "OnUploadComplete", (object)OnActionComplete);
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    foreach (SelectListObject selectList in SettingCategories[categoryKey].SelectLists)
                    {
                        // A select list with no items produces no markup at all, not even its
                        // label.
                        if (selectList.Items.Any<SelectListItem>())
                        {
                            // While IsStartingFirmwareUpdate is true, each non-empty select list
                            // is replaced by an indeterminate progress circle, so none of its
                            // items can be clicked until the flag clears.
                            if (!IsStartingFirmwareUpdate)
                            {
                                __builder.OpenElement(19, "div");
                                __builder.AddAttribute(20, "class", "form-group setting");

                                __builder.OpenElement(21, "label");
                                __builder.AddAttribute(22, "for", selectList.Id);
                                __builder.AddContent(23, selectList.Label);
                                __builder.CloseElement();

                                __builder.AddMarkupContent(24, "\r\n                            ");
                                __builder.OpenElement(25, "select");
                                __builder.AddAttribute(26, "id", selectList.Id);
                                __builder.AddAttribute(27, "class", "form-control");
                                // A size of 3 makes the select a list box showing three rows
                                // instead of a drop-down.
                                __builder.AddAttribute(28, "size", "3");
                                __builder.AddAttribute(29, "aria-label", "size 3 " + selectList.Label);
                                foreach (SelectListItem item in selectList.Items)
                                {
                                    __builder.OpenElement(30, "option");

                                    // item and selectList are per-iteration variables, so each
                                    // option's click calls OnSelectListItemClick with its own item
                                    // and list; the choice is handled on click, not through a
                                    // bound value.
                                    __builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, async () => await OnSelectListItemClick(item, selectList)));

                                    __builder.AddContent(32, item.Label);

                                    __builder.CloseElement();
                                }
                                __builder.CloseElement();
                                __builder.CloseElement();
                            }
                            else
                            {
                                __builder.OpenElement(33, "div");
                                __builder.AddAttribute(34, "style", "margin-top: 35px;");

                                __builder.OpenElement(35, "div");
                                __builder.AddAttribute(36, "style", "text-align: center");
                                __builder.OpenComponent<MatBlazor.MatProgressCircle>(37);
                                __builder.AddComponentParameter(38, "Indeterminate", RuntimeHelpers.TypeCheck<bool>(true));
                                __builder.AddComponentParameter(39, "Size", RuntimeHelpers.TypeCheck<MatBlazor.MatProgressCircleSize>(default(MatBlazor.MatProgressCircleSize)));
                                __builder.AddComponentParameter(40, "Style", "text-align:initial");
                                __builder.CloseComponent();
                                __builder.CloseElement();

                                __builder.CloseElement();
                            }
                        }
                    }
                }

                // This closes the category div. The card management block below sits after the
                // foreach loop, so it is rendered once whenever InstalledDevices has any entry.
                __builder.CloseElement();
            }

                // Whether this section is open is held in the single CardManagementCollapsed flag,
                // which the label click toggles directly instead of going through a snapshot as
                // the category labels do.
                if (InstalledDevices.Any<SerialNumberMapping>())
                {

                    __builder.OpenElement(41, "div");
                    __builder.AddAttribute(42, "class", "setting-category");
                    __builder.OpenElement(43, "label");
                    __builder.AddAttribute(44, "class", "setting-category-label mdi mdi-menu-right " + ((CardManagementCollapsed) ? "" : "mdi-rotate-90"));
                    __builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, ()
                        => {
                            CardManagementCollapsed = !CardManagementCollapsed;
                        }));
                    __builder.AddMarkupContent(46, "\r\n                Card Management\r\n            ");
                    __builder.CloseElement();
                    if (!CardManagementCollapsed)
                    {
                        __builder.OpenElement(47, "div");
                        __builder.AddAttribute(48, "class", "form-group setting");
                        __builder.AddMarkupContent(49, "<div class=\"label-group\"><label>Card Management Operation</label></div>\r\n                    \r\n                    ");
                        __builder.OpenElement(50, "div");
                        __builder.AddAttribute(51, "class", "form-row");
                        __builder.OpenElement(52, "div");
                        __builder.AddAttribute(53, "class", "col");
                        __builder.OpenElement(54, "div");
                        __builder.AddAttribute(55, "class", "input-group");
                        __builder.OpenElement(56, "select");
                        __builder.AddAttribute(57, "id", "cardManagementOperationSelect");
                        __builder.AddAttribute(58, "class", "form-control");
                        __builder.AddAttribute(59, "style", "border-color: #ced4da; border-radius: 0px; text-align: left; text-align-last: left;");
                        // The operation select is two-way bound: its value is formatted from
                        // CardManagementOperation, the onchange binder parses the chosen option
                        // back into the enum, and SetUpdatesAttributeName("value") tells the
                        // renderer that this event changes the value attribute so its diff stays
                        // in step with the browser.
                        __builder.AddAttribute(60, "value", BindConverter.FormatValue<CardManagementOperation>(this.CardManagementOperation));
                        __builder.AddAttribute(61, "onchange", (EventCallback.Factory.CreateBinder<CardManagementOperation>((object)this, __value => this.CardManagementOperation = __value, this.CardManagementOperation)));
                        __builder.SetUpdatesAttributeName("value");
                        __builder.OpenElement(62, "option");
                        // The None option has no text, so it shows as a blank first entry and is
                        // how the user clears the chosen operation.
                        __builder.AddAttribute(63, "value", (object)global::CardManagementOperation.None);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(64, "\r\n                                    ");
                        __builder.OpenElement(65, "option");
                        __builder.AddAttribute(66, "value", (object)global::CardManagementOperation.Replace);
                        __builder.AddContent(67, "Replace Card");
                        __builder.CloseElement();
                        __builder.AddMarkupContent(68, "\r\n                                    ");
                        __builder.OpenElement(69, "option");
                        __builder.AddAttribute(70, "value", (object)global::CardManagementOperation.Remove);
                        __builder.AddContent(71, "Remove Card");
                        __builder.CloseElement();
                        __builder.AddMarkupContent(72, "\r\n                                    ");
                        __builder.OpenElement(73, "option");
                        __builder.AddAttribute(74, "value", (object)global::CardManagementOperation.Add);
                        __builder.AddContent(75, "Add Card");
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.AddMarkupContent(76, "\r\n                                <div style=\"width: 10px\"></div>");
                        // The chosen operation decides the extra controls: Replace shows the list
                        // of cards to remove plus a number box for the new card, Remove shows only
                        // the list, Add shows only the number box, and None falls to the default
                        // branch with just a spacer.
                        switch (this.CardManagementOperation)
                        {
                            case global::CardManagementOperation.Replace:
                                __builder.AddMarkupContent(77, "<div style=\"width: 10px\"></div>\r\n                                        ");
                                __builder.OpenElement(78, "select");
                                __builder.AddAttribute(79, "class", "form-control");
                                __builder.AddAttribute(80, "style", "border-color: #ced4da; border-radius: 0px; text-align: right; text-align-last: right;");
                                // RemovedCardSerialNumber is shared by the Replace and Remove
                                // branches, so switching between those two operations keeps the
                                // serial chosen before.
                                __builder.AddAttribute(81, "value", BindConverter.FormatValue(RemovedCardSerialNumber));
                                __builder.AddAttribute(82, "onchange", (EventCallback.Factory.CreateBinder<string>((object)this, __value => RemovedCardSerialNumber = __value, RemovedCardSerialNumber)));
                                __builder.SetUpdatesAttributeName("value");
                                // Options are the installed serial numbers except the string "0"
                                // and except any in AssignedSerialNumbers; Except also drops
                                // duplicates. For example, installed "0", "12", "34", "34" with
                                // "12" assigned gives the single option "34".
                                foreach (string serialNumber in (from device in InstalledDevices
                                                        where device.SerialNumber != "0"
                                                        select device.SerialNumber).Except(AssignedSerialNumbers))
                                {
                                    __builder.OpenElement(83, "option");
                                    __builder.AddAttribute(84, "value", serialNumber);
                                    __builder.AddContent(85, serialNumber);
                                    __builder.CloseElement();
                                }
                                __builder.AddMarkupContent(86, ")\r\n                                        ");
                                __builder.CloseElement();
                                __builder.AddMarkupContent(87, "\r\n                                        <div style=\"width: 10px\"></div>\r\n                                        ");
                                __builder.AddMarkupContent(88, "<label for=\"addedCard\" class=\"form-control\" style=\"text-align: right; border-width: 0px\">With New Card:</label>\r\n                                        <div style=\"width: 10px\"></div>\r\n                                        ");
                                __builder.OpenElement(89, "input");
                                __builder.AddAttribute(90, "id", "addedCard");
                                __builder.AddAttribute(91, "type", "number");
                                __builder.AddAttribute(92, "class", "form-control d-inline-block");
                                // The new-card input carries both an oninput handler, called on
                                // each keystroke with the raw ChangeEventArgs, and an onchange
                                // binder that stores the committed text in AddedCardSerialNumber
                                // using the invariant culture.
                                __builder.AddAttribute(93, "oninput", EventCallback.Factory.Create<ChangeEventArgs>((object)this, HandleAddedCardSerialNumberInput));
                                __builder.AddAttribute(94, "value", BindConverter.FormatValue(AddedCardSerialNumber, CultureInfo.InvariantCulture));
                                __builder.AddAttribute(95, "onchange", (EventCallback.Factory.CreateBinder<string>((object)this, __value => AddedCardSerialNumber = __value, AddedCardSerialNumber, CultureInfo.InvariantCulture)));
                                __builder.SetUpdatesAttributeName("value");
                                __builder.CloseElement();
                                break;
                            case global::CardManagementOperation.Remove:
                                __builder.AddMarkupContent(96, "<div style=\"width: 10px\"></div>\r\n                                        ");
                                __builder.OpenElement(97, "select");
                                __builder.AddAttribute(98, "class", "form-control");
                                __builder.AddAttribute(99, "style", "border-color: #ced4da; border-radius: 0px; text-align: right; text-align-last: right;");
                                __builder.AddAttribute(100, "value", BindConverter.FormatValue(RemovedCardSerialNumber));
                                __builder.AddAttribute(101, "onchange", (EventCallback.Factory.CreateBinder<string>((object)this, __value => RemovedCardSerialNumber = __value, RemovedCardSerialNumber)));
                                __builder.SetUpdatesAttributeName("value");
                                // Same candidate rules as the Replace list: the string "0" and
                                // assigned serials are left out, and duplicates appear once.
                                foreach (string serialNumber in (from device in InstalledDevices
                                                        where device.SerialNumber != "0"
                                                        select device.SerialNumber).Except(AssignedSerialNumbers))
                                {
                                    __builder.OpenElement(102, "option");
                                    __builder.AddAttribute(103, "value", serialNumber);
                                    __builder.AddContent(104, serialNumber);
                                    __builder.CloseElement();
                                }
                                __builder.AddMarkupContent(105, ")\r\n                                        ");
                                __builder.CloseElement();
                                break;
                            case global::CardManagementOperation.Add:
                                __builder.AddMarkupContent(106, "<div style=\"width: 10px\"></div>\r\n                                        ");
                                // Add shows only a number box wired to the same oninput handler
                                // and AddedCardSerialNumber binding as Replace's new-card input,
                                // but without an id.
                                __builder.OpenElement(107, "input");
                                __builder.AddAttribute(108, "type", "number");
                                __builder.AddAttribute(109, "class", "form-control d-inline-block");
                                __builder.AddAttribute(110, "oninput", EventCallback.Factory.Create<ChangeEventArgs>((object)this, HandleAddedCardSerialNumberInput));
                                __builder.AddAttribute(111, "value", BindConverter.FormatValue(AddedCardSerialNumber, CultureInfo.InvariantCulture));
                                __builder.AddAttribute(112, "onchange", (EventCallback.Factory.CreateBinder<string>((object)this, __value => AddedCardSerialNumber = __value, AddedCardSerialNumber, CultureInfo.InvariantCulture)));
                                __builder.SetUpdatesAttributeName("value");
                                __builder.CloseElement();
                                break;
                            default:
                                __builder.AddMarkupContent(113, "<div style=\"width: 10px\"></div>");
                                break;
                        }
                        // Submit appears only once an operation other than None is chosen; its
                        // disabled state comes from CardManagementOperationNotPossible, and Blazor
                        // leaves the disabled attribute out of the markup when that value is
                        // false.
                        if (this.CardManagementOperation != global::CardManagementOperation.None)
                        {
                            __builder.AddMarkupContent(114, "<div style=\"width: 10px\"></div>\r\n                                    ");
                            __builder.OpenElement(115, "button");
                            __builder.AddAttribute(116, "class", "btn btn-primary");
                            __builder.AddAttribute(117, "disabled", CardManagementOperationNotPossible);
                            __builder.AddAttribute(118, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, OnCardManagementOperation));
                            __builder.AddContent(119, "Submit");
                            __builder.CloseElement();
                        }
                        // These three closes end the input-group, col and form-row divs, innermost
                        // first.
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.AddMarkupContent(120, "\r\n                    ");
                        __builder.AddMarkupContent(121, "<div class=\"form-row\"><div class=\"input-group\"></div></div>");
                        // Closes the form-group div, so the body sits inside the section only
                        // while it is expanded.
                        __builder.CloseElement();
                    }
                    // Closes the Card Management section div, which is rendered whether or not the
                    // section is collapsed.
                    __builder.CloseElement();
                }
        }
    }
}
