/*
 * Encodes the rules for building a tree of NodeData nodes and maps node types, categories and
 * update states to icon CSS classes. CanAddChild combines GetAllowedCategories, which keys on the
 * parent's category, with GetAllowedTypes, which keys on the parent's category and, for panels and
 * controllers, on its type too, then adds device and Genesis Duo rules. GetToolboxItems builds one
 * template node per category through GetItem, and IsDraggable decides from a node's type, Assigned
 * flag and ParentId. The class keeps no state, and each lookup builds a new list or dictionary per
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper;

public static class NetworkHelper
{
    /// <summary>
    /// Extension method that returns true only when every check passes. Example: a Location parent
    /// and a Panel child of type SteamPanel passes the category and type checks, is not a device,
    /// and passes the last check unless the parent already holds a Genesis Duo child.
    /// </summary>
    public static bool CanAddChild(this NodeData parent,NodeData child)
    {
        // Rejects a child whose category or type is not listed for this parent, or that already
        // has this parent as its ParentId, so re-dropping a node on its current parent is refused.
        if (!GetAllowedCategories(parent.Category).Contains(child.Category) || !GetAllowedTypes(parent).Contains(child.Type) || child.ParentId == parent.Id)
            return false;
        // Device children are limited to GenesisPanel or GenesisDuoPanel parents, on top of the
        // category list, which also lets controllers hold devices.
        if (child.Category == NodeCategory.Device && parent.Type != NodeType.GenesisPanel && parent.Type != NodeType.GenesisDuoPanel)
            return false;
        // Because && binds tighter than ||, this reads: no GenesisDuo or GenesisDuoPanel child
        // yet, or the new child is neither a Panel nor a Controller. Once such a child exists,
        // further panels and controllers are refused, while other categories still pass.
        return !parent.Children.Any(x => x.Type == NodeType.GenesisDuo || x.Type == NodeType.GenesisDuoPanel)
               || child.Category != NodeCategory.Panel && child.Category != NodeCategory.Controller;
    }
    /// <summary>
    /// Maps a parent category to the child categories it may hold. Device, and any category not
    /// listed, such as Remove or None, yields an empty list, so CanAddChild refuses every child for
    /// them.
    /// </summary>
    public static List<NodeCategory> GetAllowedCategories(NodeCategory category) =>
        category switch
        {
            NodeCategory.Site => new List<NodeCategory> {  NodeCategory.Location },
            NodeCategory.Location => new List<NodeCategory> { NodeCategory.NetworkDevice, NodeCategory.Bridge, NodeCategory.Panel },
            NodeCategory.Bridge => new List<NodeCategory> { NodeCategory.Controller, NodeCategory.Panel },
            NodeCategory.NetworkDevice => new List<NodeCategory> { NodeCategory.Controller, NodeCategory.Panel },
            NodeCategory.Panel => new List<NodeCategory> { NodeCategory.Controller, NodeCategory.Device },
            NodeCategory.Controller => new List<NodeCategory> { NodeCategory.Controller, NodeCategory.Device },
            NodeCategory.Device => new List<NodeCategory>(),
            _ => new List<NodeCategory>(),
        };

    /// <summary>
    /// Maps a parent to the child types it may hold. For Panel and Controller parents the list
    /// depends on the parent's type, and unlisted types get an empty list. Every non-empty list
    /// includes NodeType.None, so an untyped template node, as built by GetItem, passes the type
    /// check under any parent that has a list.
    /// </summary>
    public static List<NodeType> GetAllowedTypes(NodeData parent) =>
        parent.Category switch
        {
            NodeCategory.Site => new List<NodeType> { NodeType.None, NodeType.Location },
            NodeCategory.Location => new List<NodeType> { NodeType.None, NodeType.Bridge, NodeType.SteamPanel },
            NodeCategory.NetworkDevice => new List<NodeType> { NodeType.None, NodeType.Panel, NodeType.GenesisPanel,NodeType.GenesisPanel485, NodeType.NVentPanel, NodeType.NGC30Panel, NodeType.NGC40Panel, NodeType.AccutronPanel, NodeType.RtdPod, NodeType.TCM2,NodeType.ECM,NodeType.ECM_C,NodeType.ECM_CH,NodeType.ECM_CL,NodeType.ECM_L,NodeType.ECM_Wireless,NodeType.TC101,NodeType.TC202,NodeType.T2000, NodeType.TS101, NodeType.TS202 },
            NodeCategory.Panel => parent.Type switch
            {
                NodeType.NGC30Panel => new List<NodeType> { NodeType.None, NodeType.NGC30_Module },
                NodeType.NGC40Panel => new List<NodeType> { NodeType.None, NodeType.HTC },
                NodeType.GenesisPanel => new List<NodeType> { NodeType.None, NodeType.DCM },
                NodeType.NVentPanel => new List<NodeType> { NodeType.None, NodeType.NV910, NodeType.NV920},
                NodeType.AccutronPanel => new List<NodeType> { NodeType.None, NodeType.TS101, NodeType.TS202, NodeType.TS366, NodeType.AS_TS366, NodeType.TS566 },
                NodeType.Panel => new List<NodeType> { NodeType.None, NodeType.TCM18, NodeType.TCM2, NodeType.TC1818,NodeType.TC1818_SR,NodeType.TC101,NodeType.TC202 },
                NodeType.SteamPanel => new List<NodeType> { NodeType.None, NodeType.SteamController },
                NodeType.RtdPod => new List<NodeType> { NodeType.None, NodeType.DTM },
                _ => new List<NodeType>()
            },
            NodeCategory.Controller => parent.Type switch
            {
                NodeType.TC1818 => new List<NodeType> { NodeType.None, NodeType.TC1818, NodeType.TCM18 },
                NodeType.TC1818_SR => new List<NodeType> { NodeType.None, NodeType.TC1818, NodeType.TCM18 },
                NodeType.TCM18 => new List<NodeType> { NodeType.None, NodeType.TC1818, NodeType.TCM18 },
                NodeType.GenesisPanel485 => new List<NodeType> { NodeType.None, NodeType.GenesisPanel485},
                _ => new List<NodeType>()
            },
            NodeCategory.Device => new List<NodeType>() { NodeType.None },
            _ => new List<NodeType>()
        };

    /// <summary>
    /// Returns Material Design Icons classes, with many panel types sharing one icon and many
    /// controller types another. None gives an empty string, and any type not listed throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string GetIconByType(NodeType type) => 
        type switch
        {
            NodeType.Unknown => "mdi mdi-lock-question",
            NodeType.Site => "mdi mdi-sitemap",
            NodeType.Location => "mdi mdi-map-marker",
            NodeType.Bridge => "mdi mdi-access-point-network",
            NodeType.Panel or 
            NodeType.GenesisPanel or
            NodeType.GenesisDuoPanel or
            NodeType.T2000Panel or 
            NodeType.NVentPanel or
            NodeType.NGC30Panel or
            NodeType.NGC40Panel or
            NodeType.AccutronPanel or
            NodeType.SteamPanel or
            NodeType.RtdPod => "mdi mdi-wardrobe-outline",
            NodeType.TCM18 or
            NodeType.TCM2 or
            NodeType.TC1818 or
            NodeType.TC1818_SR or
            NodeType.TC101 or
            NodeType.TC202 or
            NodeType.T2000 or
            NodeType.NV910 or
            NodeType.NV920 or
            NodeType.NGC30_Module or
            NodeType.HTC or
            NodeType.HTC3 or
            NodeType.TS101 or
            NodeType.TS202 or
            NodeType.TS366 or
            NodeType.AS_TS366 or
            NodeType.TS566 or
            NodeType.ECM or
            NodeType.ECM_C or
            NodeType.ECM_CL or
            NodeType.ECM_CH or
            NodeType.ECM_L or
            NodeType.ECM_Wireless or
            NodeType.DCM or
            NodeType.DTM or
            NodeType.GenesisDuo or
            NodeType.GenesisDuoWithLimiter or
            NodeType.Limiter or
            NodeType.SteamController => "mdi mdi-desktop-tower",
            NodeType.GenesisPanel485 => "mdi mdi-desktop-tower",
            NodeType.HMI or 
            NodeType.DH3 or
            NodeType.IOM => "mdi mdi-network-outline",
            NodeType.Remove => "mdi mdi-trash-can-outline",
            NodeType.None => string.Empty,
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };

    /// <summary>
    /// Uses Bootstrap spinner and text colour classes. Unlike GetIconByType, an unlisted status
    /// returns an empty string instead of throwing.
    /// </summary>
    public static string NetworkUpdateIcon(UpdatingStatus status) => 
        status switch
        {
            UpdatingStatus.Updated => "mdi mdi-check text-success",
            UpdatingStatus.Updating => "spinner-border spinner-border-sm",
            UpdatingStatus.Waiting => "mdi mdi-clock-outline text-secondary",
            UpdatingStatus.Failed => "mdi mdi-exclamation-thick text-danger",
            UpdatingStatus.None => "mdi mdi-close-box text-danger",
            _ => string.Empty
        };

    /// <summary>
    /// Category counterpart of GetIconByType; unlisted categories return an empty string rather
    /// than throwing.
    /// </summary>
    public static string GetIconByCategory(NodeCategory category) =>
        category switch
        {
            NodeCategory.Site => "mdi mdi-sitemap",
            NodeCategory.Location => "mdi mdi-map-marker",
            NodeCategory.NetworkDevice => "mdi mdi-access-point-network",
            NodeCategory.Bridge => "mdi mdi-access-point-network",
            NodeCategory.Panel => "mdi mdi-wardrobe-outline",
            NodeCategory.Controller => "mdi mdi-desktop-tower",
            NodeCategory.Device => "mdi mdi-network-outline",
            NodeCategory.Remove => "mdi mdi-trash-can-outline",
            NodeCategory.None => "mdi mdi mdi-lock-question",
            _ => string.Empty
        };

    /// <summary>
    /// Returns a fresh dictionary on each call, so callers may change the template nodes without
    /// affecting later calls.
    /// </summary>
    public static IDictionary<NodeCategory, NodeData> GetToolboxItems()
    {
        // The dictionary is keyed by category, so each category may appear only once; a repeated
        // key makes the constructor throw ArgumentException. Panel, Controller and Device entries
        // get type None.
        IDictionary<NodeCategory, NodeData> gridViewItems = new Dictionary<NodeCategory, NodeData>(new[]
        {
            GetItem(NodeCategory.Location, NodeType.Location),
            GetItem(NodeCategory.Panel),
            GetItem(NodeCategory.Bridge, NodeType.Bridge),
            GetItem(NodeCategory.NetworkDevice, NodeType.Bridge),
            GetItem(NodeCategory.Controller),
            GetItem(NodeCategory.Device),
            GetItem(NodeCategory.Remove, NodeType.Remove)
        });
        return gridViewItems;
    }

    /// <summary>
    /// The node's Name is the type's enum name, so the default type produces the name "None".
    /// </summary>
    private static KeyValuePair<NodeCategory, NodeData> GetItem(NodeCategory category, NodeType type = NodeType.None) => 
        new KeyValuePair<NodeCategory, NodeData>(category, new NodeData { Name = type.ToString(), Category = category, Type = type });

    /// <summary>
    /// A node is draggable when it has a type and Assigned disagrees with having no parent.
    /// Example: Assigned true with a non-empty ParentId gives true != false, so it is draggable;
    /// Assigned true with an empty ParentId gives false.
    /// </summary>
    public static bool IsDraggable(this NodeData item) => 
        item.Type != NodeType.None && item.Assigned != (item.ParentId == Guid.Empty);
}
