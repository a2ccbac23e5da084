/*
 * Models one pending network-tree edit that places a copy of a toolbox item under a target node,
 * and later persists it through the network service. ApplyChange must run first. It checks that
 * the drop is allowed, builds the new node with a generated id and name, inserts it into the
 * target's children and raises its pending-change count. SaveChangeAsync and Undo both read the
 * node that ApplyChange sets. Without it, their exceptions are caught: the save ends Failed and
 * Undo returns false. SaveChangeAsync moves the status from Waiting to Updating and then to
 * Updated or Failed, raising OnUpdateStatusChanged at each step.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models;

using Enumerations;
using Helper;
using Interfaces;
using Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

public class AddNodeChange : INetworkChange, ILocationChange
{
    private readonly NetworkManagementService _networkService;
    private readonly NodeData _toolboxItem;
    /// <summary>
    /// Not readonly because ApplyChange assigns it; it stays null until a drop is accepted.
    /// </summary>
    private NodeData _item;
    private readonly NodeData _target;
    private readonly NodeData _network;
    /// <summary>
    /// Caller-owned list; Undo appends the removed node's children here.
    /// </summary>
    private readonly List<NodeData> _unassignedItems;
    private readonly IIdentityGenerationService _identityGenerationService;
    private string _error;
    /// <summary>
    /// Starts at Waiting; only SaveChangeAsync changes it.
    /// </summary>
    private UpdatingStatus _updatingStatus = UpdatingStatus.Waiting;

    public AddNodeChange(NetworkManagementService networkService, NodeData toolboxItem, NodeData target, NodeData network, List<NodeData> unassignedItems, IIdentityGenerationService identityGenerationService)
    {
        this._networkService = networkService;
        // Only the toolbox item and the target are null-checked; the other arguments are stored as
        // given.
        this._toolboxItem = toolboxItem ?? throw new ArgumentNullException(nameof(toolboxItem));
        this._target = target ?? throw new ArgumentNullException(nameof(target));
        this._network = network;
        this._unassignedItems = unassignedItems;
        this._identityGenerationService = identityGenerationService;
        this._error = string.Empty;
    }

    /// <summary>
    /// Invoked after every status change; a null handler is skipped.
    /// </summary>
    public Action OnUpdateStatusChanged { get; set; }
    
    public NodeData Node => this._item;

    public string Icon => "mdi mdi-plus-circle text-success";
    /// <summary>
    /// For example, a target of type Panel named P1 gives "Added to panel P1".
    /// </summary>
    public string Message => $"Added to {this._target.Type.ToString().ToLower()} {this._target.Name}";
    public string ErrorMessage => this._error;
    public ChangeType Type => ChangeType.Add;
    public UpdatingStatus UpdatingStatus => this._updatingStatus;
    public string OriginalValue { get; }
    public string UpdatedValue { get; set; }
    public Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models.ConfigurationSetting OriginalSetting { get; }

    public async Task SaveChangeAsync()
    {
        this._updatingStatus = UpdatingStatus.Updating;
        this.UpdateStatusChanged();

        try
        {
            // Dispatches on the category copied from the toolbox item in ApplyChange.
            switch (this._item.Category)
            {
                case NodeCategory.Site:
                    await this._networkService.AddSite(_item.Id, _item.Name, _item.Name);
                    break;

                case NodeCategory.Swordfish:
                    await this._networkService.AddSwordfish(this._item.Id, this._item.ParentId, this._item.Name, _item.Name);
                    break;

                case NodeCategory.Location:
                    await this._networkService.AddLocation(this._item.Id, this._item.ParentId, this._item.Name);
                    break;

                case NodeCategory.NetworkDevice:
                case NodeCategory.Bridge:
                    //Ensure that the serial number is valid
                    if (String.IsNullOrWhiteSpace(this._item.SerialNumber) || this._item.SerialNumber == "00000000")
                    {
                        // ApplyChange gives bridges the placeholder "00000000", so a bridge must
                        // get a real serial before saving. This throw lands in the catch below and
                        // shows as the error message.
                        throw new Exception("Serial number is not valid");
                    }
                    await this._networkService.AddBonefish(this._item.Id, this._item.ParentId, this._item.Name, this._item.SerialNumber);
                    break;

                case NodeCategory.Panel:
                    // Passes the target's id, which equals _item.ParentId because ApplyChange sets
                    // the parent to the target, plus a second freshly generated guid.
                    await this._networkService.AddPanel(this._item.Id, this._target.Id, this._item.Name, this._item.Type.ToDeviceType(), this._item.CreationSettings, _identityGenerationService.GenerateNewGuid());
                    break;

                case NodeCategory.Controller:
                    //check if we should replace the controller
                    if (this._target.Category == NodeCategory.Controller)
                    {
                        // Dropping a controller onto a controller replaces the existing one, keyed
                        // by the parent (the target controller's id), instead of adding a node
                        // with the new id.
                        await this._networkService.ReplaceController(this._item.ParentId, this._item.Name, this._item.Type.ToDeviceType(), this._item.CreationSettings);
                    }
                    else
                    {
                        await this._networkService.AddController(this._item.Id, this._item.ParentId, this._item.Name, this._item.Type.ToDeviceType(), this._item.CreationSettings);
                    }
                    break;
                default:
                    // Any other category, Device included, fails through the catch.
                    throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception ex)
        {
            // The pending count is not decremented on failure, so the node still counts as
            // pending.
            this._error = ex.Message;
            this._updatingStatus = UpdatingStatus.Failed;
            this.UpdateStatusChanged();
            return;
        }

        this._updatingStatus = UpdatingStatus.Updated;
        // Balances the increment made in ApplyChange.
        this._item.PendingChanges -= 1;
        this.UpdateStatusChanged();
    }

    public Guid? ApplyChange()
    {
        // Rejects the drop, changing nothing, when the target is unassigned, the type is not in
        // the target's allowed types, a Device is dropped on anything but a GenesisPanel (&& binds
        // tighter than ||), or the item already has this target as parent.
        if (!this._target.Assigned || !NetworkHelper.GetAllowedTypes(this._target).Contains(this._toolboxItem.Type) || this._toolboxItem.Category == NodeCategory.Device && this._target.Type != NodeType.GenesisPanel || this._toolboxItem.ParentId == this._target.Id)
        {
            return null;
        }

        Guid tempId = this._identityGenerationService.GenerateNewGuid();
        // For example, type Panel with a guid starting "3fa8" gives the name "Panel-3FA8".
        string tempName = this._toolboxItem.Type.ToString() + "-" + tempId.ToString().Substring(0, 4).ToUpper();

        //create a copy of the toolbox item with a new guid
        this._item = new NodeData
                         {
                             Id = tempId,
                             ParentId = this._target.Id,
                             Name = tempName,
                             Category = this._toolboxItem.Category,
                             Type = this._toolboxItem.Type,
                             Status = NetworkItemStatus.New,
                             SerialNumber = this._toolboxItem.Type == NodeType.Bridge ? "00000000" : null
                         };

        //increment the number of pending changes
        this._item.PendingChanges += 1;

        //add the new node to children
        this._target.Children.Add(this._item);
        // Replaces the children with a new list sorted by name; Collapsed is then cleared so the
        // new node shows.
        this._target.Children = this._target.Children.OrderBy(o => o.Name).ToList();
        this._target.Collapsed = false;

        return tempId;
    }

    public bool Undo()
    {
        try
        {
            //move all the child items to the unassigned list
            this._unassignedItems.AddRange(this._item.Children.OrderBy(o => o.Category == NodeCategory.Location).ThenBy(o => o.Category == NodeCategory.NetworkDevice).ThenBy(o => o.Category == NodeCategory.Panel).ThenBy(o => o.Category == NodeCategory.Controller).ThenBy(o => o.Category == NodeCategory.Device));

            //remove the dropped item from its new parent
            this._target.Children.Remove(this._item);

            //decrease the number of pending changes
            this._item.PendingChanges -= 1;
            return true;
        }
        catch
        {
            // Any exception, such as a null _item before ApplyChange, reports failure. Steps
            // already done are not rolled back.
            return false;
        }
    }

    private void UpdateStatusChanged()
    {
        OnUpdateStatusChanged?.Invoke();
    }
}
