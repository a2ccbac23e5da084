/*
 * Drives a modal that creates a new network device node and collects its creation settings. On
 * initialization the node is added at once when its type is known or only one type is possible.
 * Otherwise the modal shows a type picker: OnNodeTypeChange applies the choice and OnNextClick
 * confirms it. Both paths end in AddNode, which registers the node in NetworkChanges, swaps Node
 * for the instance found in Network and loads its settings. OnAddSettings checks every setting
 * through UpdateValidation, which shares the ValidationErrors dictionary. It closes the modal with
 * a true result only when no errors remain, while OnCancel closes it with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Blazor.ModalDialog;
using Microsoft.AspNetCore.Components;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Modal
{
    public class NewDeviceModalBase : ComponentBase
    {
        [Inject]
        protected IModalDialogService ModalDialog { get; set; }

        [Inject]
        public NetworkManagementService NetworkManagementService { get; set; }

        [Parameter]
        public NodeData Node { get; set; }

        [Parameter]
        public NodeData Parent { get; set; }

        [Parameter]
        public NetworkChanges NetworkChanges { get; set; }

        [Parameter]
        public NodeData Network { get; set; }

        protected string ErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// True while the node-type picker must be shown; GetDeviceCreationSettings clears it once
        /// settings have loaded.
        /// </summary>
        protected bool SetNodeType { get; set; }

        /// <summary>
        /// Raised when Next is pressed with no type chosen, or when the picked type name cannot be
        /// parsed.
        /// </summary>
        protected bool InvalidNodeType { get; set; }

        protected List<ConfigurationSetting> Settings { get; set; }

        protected List<NodeType> NodeTypes { get; set; }

        /// <summary>
        /// Keyed by each setting's SettingType. A key is present only while that setting has at
        /// least one error, so an empty dictionary means every setting passed.
        /// </summary>
        public Dictionary<string, List<string>> ValidationErrors { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>
        /// Setting names kept when a controller node is added under a controller parent.
        /// OnAddSettings matches them against each setting's SettingType string and drops every
        /// other setting from CreationSettings.
        /// </summary>
        private static readonly HashSet<string> AllowedSettingsForControllerReplacement = new HashSet<string>
        {
            DeviceCreationSettings.Name.ToString(),
            DeviceCreationSettings.ModemIpAddress.ToString(),
            DeviceCreationSettings.ModemDnsName.ToString(),
            DeviceCreationSettings.ModemDnsReverseLookup.ToString(),
            DeviceCreationSettings.ModemBsmId.ToString(),
        };

        /// <summary>
        /// Settings starts as an empty list so the markup has something to iterate before any load.
        /// A null Node leaves the modal idle. With type None, the types allowed for the node's
        /// category under Parent are fetched. If exactly one is allowed it is applied and the node
        /// is added without showing the picker; otherwise the picker is shown and adding waits for
        /// OnNextClick.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Settings = new List<ConfigurationSetting>();
            NodeTypes = null;

            if (Node != null && Node.Type == NodeType.None)
            {
                NodeTypes = GetNodeTypes();
                // If only one node type is available, set it as the default node type
                if (NodeTypes.Count == 1)
                {
                    Node.Type = NodeTypes.First();
                    SetNodeType = false;
                    await AddNode();
                }
                else
                {
                    SetNodeType = true;
                }
            }
            else if (Node != null)
            {
                // Node already has a type, proceed to add the node
                await AddNode();
            }
        }

        private List<NodeType> GetNodeTypes()
        {
            return NodeDataHelper.GetNodeTypesFromCategory(Node.Category, Parent);
        }

        private async Task AddNode()
        {
            ErrorMessage = string.Empty;

            // A null id means the node could not be registered; Node then stays as passed in and
            // no settings are loaded.
            var newNodeId = NetworkChanges.AddNode(Node, Parent);

            if (newNodeId != null)
            {
                // Node is replaced with the instance Network returns for the new id, so later
                // changes such as CreationSettings apply to that instance rather than to the
                // parameter passed in.
                Node = Network.FindNode(newNodeId.Value);
                await GetDeviceCreationSettings(Node, Parent);
            }
            else
            {
                ErrorMessage = "Unable to create Id";
            }
        }

        /// <summary>
        /// Requests the default creation settings for Node's parent, type and name. The type is
        /// converted from NodeType to NetworkNodeType by member name, so Enum.Parse throws if no
        /// NetworkNodeType member has that name. For a controller added under a controller, the
        /// name is prefilled from the parent, and the modem IP, DNS name and BSM id from its
        /// address. SingleOrDefault throws if more than one setting matches Name or ModemBsmId.
        /// </summary>
        private async Task GetDeviceCreationSettings(NodeData newNode, NodeData parentNode)
        {
            var networkNodeType = Enum.Parse<NetworkNodeType>(Node.Type.ToString());

            Settings = await NetworkManagementService.GetDeviceCreationSettings(Node.ParentId, networkNodeType, Node.Name);

            SetNodeType = false;

            //If nodes are of the same category and category type is "Controller", set the controller name as the parent name.
            if (newNode.Category == parentNode.Category && newNode.Category == NodeCategory.Controller)
            {
                var controllerNameSetting = Settings.SingleOrDefault(s => s.SettingEnum.ToString() == DeviceCreationSettings.Name.ToString());
                if (controllerNameSetting != null)
                    controllerNameSetting.Value = parentNode.Name;

                foreach (var ipAddressSetting in Settings.Where(s => s.SettingEnum.ToString() == DeviceCreationSettings.ModemIpAddress.ToString() || s.SettingEnum.ToString() == DeviceCreationSettings.ModemDnsName.ToString()))
                    ipAddressSetting.Value = parentNode.Address;

                var bsmIdSetting = Settings.SingleOrDefault(s => s.SettingEnum.ToString() == DeviceCreationSettings.ModemBsmId.ToString());
                if (bsmIdSetting != null)
                    bsmIdSetting.Value = parentNode.Address;
            }

        }

        /// <summary>
        /// Recomputes the errors of one setting. Its old entry is removed first, so a corrected
        /// value clears its message, and then the required and regex checks run. An empty required
        /// value yields "X is required." and may also yield "Invalid input" if the pattern rejects
        /// an empty string.
        /// </summary>
        protected void UpdateValidation(ConfigurationSetting setting)
        {
            if (ValidationErrors.ContainsKey(setting.SettingType))
            {
                ValidationErrors.Remove(setting.SettingType);
            }

            // Add validation errors to a list
            var errors = new List<string>();

            if (setting.Required && string.IsNullOrEmpty(setting.Value))
            {
                errors.Add($"{setting.DisplayName} is required.");
            }

            // A null Value is matched as an empty string, since Regex.Match throws on null input.
            if (setting.RegExValidation != null)
            {
                // This check determines whether the value string is a valid match for the regular expression (RegExValidation) in the setting.
                //If the value does not match the regex, a default error message ("Invalid input") is added to the errors list and then triggers a UI update.
                if (!Regex.Match(setting.Value ?? string.Empty, setting.RegExValidation).Success)
                {
                    errors.Add($"Invalid input");

                    InvokeAsync(StateHasChanged);
                }
            }

            // If there are errors, add them to the validation errors
            if (errors.Any())
            {
                ValidationErrors.TryAdd(setting.SettingType, errors);
            }

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// nodeType is the picker's raw string and must parse as a NetworkNodeType name; otherwise
        /// the error is shown and Node.Type keeps its previous value.
        /// </summary>
        protected void OnNodeTypeChange(string nodeType)
        {
            bool success = Enum.TryParse(nodeType, out NetworkNodeType networkNodeType);

            if (success)
            {
                ErrorMessage = string.Empty;
                Node.Type = NodeDataHelper.ToNodeType(networkNodeType);
                InvalidNodeType = false;
            }
            else
            {
                ErrorMessage = "Node Type not yet supported";
                InvalidNodeType = true;
            }

            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// With no type chosen only the invalid flag is raised and nothing is added.
        /// </summary>
        protected async Task OnNextClick()
        {
            if (Node.Type == NodeType.None)
            {
                InvalidNodeType = true;
            }
            else
            {
                await AddNode();
            }
        }

        /// <summary>
        /// Every setting is revalidated here, so fields the user never edited are checked too.
        /// </summary>
        protected void OnAddSettings()
        {
            // Validate all configuration settings before updating
            foreach (var setting in Settings)
            {
                UpdateValidation(setting);
            }

            // If validation errors exist, do not close the modal or update the node
            if (ValidationErrors.Any())
            {
                return;
            }

            // A null Parent makes Parent?.Category null, which differs from any category, so the
            // node then receives all settings. A same-category node that is not a controller gets
            // no CreationSettings assigned here.
            if (Node.Category != Parent?.Category)
            {
                Node.CreationSettings = Settings;
            }
            else if (Node.Category == NodeCategory.Controller)
            {
                Node.CreationSettings = Settings.Where(s => AllowedSettingsForControllerReplacement.Contains(s.SettingType.ToString())).ToList();

                // Ensure reference to the parent node in the settings
                if (Node.CreationSettings.TryGetFirst(s => s.SettingType == DeviceCreationSettings.Name.ToString(), out var controllerNameSetting))
                {
                    controllerNameSetting.Value = Parent.Name;
                }

                // IP address and DNS name are overwritten with the parent's address only when they
                // already hold a value, so an empty field stays empty; the name is set whenever
                // that setting exists.
                if (Node.CreationSettings.TryGetFirst(s => s.SettingType == DeviceCreationSettings.ModemIpAddress.ToString(), out var ipAddressSetting))
                {
                    if (!string.IsNullOrEmpty(ipAddressSetting?.Value))
                    {
                        ipAddressSetting.Value = Parent.Address;
                    }
                }

                if (Node.CreationSettings.TryGetFirst(s => s.SettingType == DeviceCreationSettings.ModemDnsName.ToString(), out var dnsNameSetting))
                {
                    if (!string.IsNullOrEmpty(dnsNameSetting?.Value))
                    {
                        dnsNameSetting.Value = Parent.Address;
                    }
                }
            }

            // The dialog result carries the full Settings list, not the filtered CreationSettings.
            var parameters = new ModalDialogParameters()
            {
                { "Node", Node },
                { "Settings", Settings }
            };
            ModalDialog.Close(true, parameters);
        }

        /// <summary>
        /// Closes with a false result. Node is still passed back, and once AddNode has succeeded it
        /// is the instance already registered in NetworkChanges.
        /// </summary>
        protected void OnCancel()
        {
            var parameters = new ModalDialogParameters()
            {
                { "Node", Node }
            };

            ModalDialog.Close(false, parameters);
        }
    }
}
