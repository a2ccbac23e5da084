/*
 * Converts network tree data from the query layer into the UI's NodeData tree and supplies related
 * lookups. CopyNetwork deep-copies each NetworkNodeData, maps its registration status, and turns
 * NetworkNodeType into NodeType and NodeCategory by matching enum member names. The root-building
 * path keeps only Site nodes and then sorts every level in place, while unassigned bridges are
 * gathered into a separate flat list. Other helpers give icons for change types, list the child
 * types allowed for a category under a given parent, and set the Assigned flag across a subtree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class NodeDataHelper
    {
        /// <summary>
        /// Maps a change type to CSS class names for an icon; any ChangeType without a case yields
        /// an empty string, so callers get no icon rather than an error.
        /// </summary>
        public static string GetNodeChangeIcon(ChangeType type)
        {
            switch (type)
            {
                case ChangeType.Add:
                    return "mdi mdi-plus-circle";
                case ChangeType.Update:
                    return "mdi mdi-pencil";
                case ChangeType.Move:
                    return "mdi mdi-cursor-move";
                case ChangeType.Remove:
                    return "mdi mdi-wardrobe-outline";
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds a synthetic root whose children are copies of the Site entries of the flat list.
        /// Each Site brings its own subtree through CopyNetwork, so non-Site entries appear only
        /// where they are reachable as children. The whole tree is sorted recursively before it is
        /// returned.
        /// </summary>
        public static NodeData ToNodeData(this List<NetworkNodeData> treeViewNodes)
        {
            var result = new NodeData();

            result.Children
                .AddRange(
                    treeViewNodes
                        .Where(node => node.Type == NetworkNodeType.Site)
                        .Select(CopyNetwork));

            return SortNodeData(result);
        }

        /// <summary>
        /// Copies a single node and its subtree without sorting; a null argument yields null.
        /// </summary>
        public static NodeData ToNodeData(NetworkNodeData networkNode)
        {
            var result = CopyNetwork(networkNode);

            return result;
        }

        public static List<NodeData> GetUnassignedItems(this List<NetworkNodeData> treeViewNodes)
        {
            var result = new List<NodeData>();

            // Only NodeType.Bridge maps to NodeCategory.NetworkDevice, so this selects bridges
            // whose ParentId is Guid.Empty and skips null entries.
            var unassignedBridges = treeViewNodes.Where((treeViewNode) => treeViewNode != null && treeViewNode.Type.ToNodeCategory() == NodeCategory.NetworkDevice && treeViewNode.ParentId == Guid.Empty);
            
            // Each bridge is copied with its whole subtree, but only the bridge itself is marked
            // unassigned here; SetAllAssigned can apply the flag to a whole subtree.
            foreach (var bridge in unassignedBridges.Select(CopyNetwork))
            {
                bridge.Assigned = false;
                result.Add(bridge);
            }

            // Top-level entries are ordered by name only, and the copied subtrees keep their
            // source order because SortNodeData is not applied.
            return result
                .OrderBy(o => o.Name)
                .ToList();
        }

        /// <summary>
        /// Sorts children in place at every depth and returns the same node, so calls can be
        /// chained. The keys, in order, are category descending by its numeric enum value, then
        /// Address, Type and Name ascending. Null children produce null keys, and the default
        /// comparer ranks null below any category, so descending order moves null entries to the
        /// end.
        /// </summary>
        public static NodeData SortNodeData(this NodeData node)
        {
            node.Children = node.Children
                .OrderByDescending(o => o?.Type.ToNodeCategory())
                .ThenBy(o => o?.Address)
                .ThenBy(o => o?.Type)
                .ThenBy(o => o?.Name)
                .ToList();

            // Recursion runs after this level is reordered; null entries stay in the list but are
            // not descended into.
            node.Children.ForEach(child => { if (child != null) { SortNodeData(child); } });

            return node;
        }

        /// <summary>
        /// Deep-copies one query node into NodeData and recurses through Children with the same
        /// method; a null node or null child becomes a null entry instead of throwing.
        /// </summary>
        private static NodeData? CopyNetwork(NetworkNodeData node)
        {
            if (node == null)
            {
                return null;
            }

            // Registered, Pending and NotRegistered map to Active, Pending and New; every other
            // registration status is shown as Failed.
            var networkStatus = node.RegistrationStatus switch
            {
                Dalrevik.Enumerations.DeviceRegistrationStatus.Registered => NetworkItemStatus.Active,
                Dalrevik.Enumerations.DeviceRegistrationStatus.Pending => NetworkItemStatus.Pending,
                Dalrevik.Enumerations.DeviceRegistrationStatus.NotRegistered => NetworkItemStatus.New,
                _ => NetworkItemStatus.Failed
            };

            // Category goes through Enum.Parse and throws if the query type has no NodeType member
            // of the same name, while Type falls back to NodeType.None in that case. Such a query
            // type therefore makes the whole copy fail.
            var result = new NodeData
            {
                Id = node.Id,
                ParentId = node.ParentId,
                Address = node.Address,
                ExternalId = node.ExternalId,
                Name = node.Name,
                Category = node.Type.ToNodeCategory(),
                Type = node.Type.ToNodeType(),
                CommStatus = node.CommStatus,
                Status = networkStatus,
                AlertMessage = node.AlertMessage,
                FirmwareVersion = node.FirmwareVersion,
                PendingFirmwareVersion = node.PendingFirmwareVersion,
                FirmwareUpdateProgressPercentage = node.FirmwareUpdateProgressPercentage,
            };

            result.Children.AddRange(node.Children.Select(CopyNetwork));

            return result;
        }

        /// <summary>
        /// Returns the node types that can be created in the given category beneath parent. Site,
        /// Location, Bridge and Device ignore parent, while Panel and Controller read parent.Type,
        /// so parent must not be null for those two. Any category or parent type without a case
        /// yields an empty list; for example, Panel under a Site offers nothing.
        /// </summary>
        public static List<NodeType> GetNodeTypesFromCategory(this NodeCategory nodeCategory, NodeData parent)
        {
            switch (nodeCategory)
            {
                case NodeCategory.Site:
                    return new List<NodeType> { NodeType.Site };
                case NodeCategory.Location:
                    return new List<NodeType> { NodeType.Location };
                case NodeCategory.Bridge:
                    return new List<NodeType> { NodeType.Bridge };
                case NodeCategory.Panel:
                    // A Location parent allows only SteamPanel, and a Bridge parent allows the
                    // listed panel kinds plus RtdPod.
                    switch (parent.Type)
                    {
                        case NodeType.Location:
                            return new List<NodeType> { NodeType.SteamPanel };
                        case NodeType.Bridge:
                            return new List<NodeType>
                            {
                                NodeType.Panel,
                                NodeType.GenesisPanel,
                                NodeType.NVentPanel,
                                NodeType.NGC30Panel,
                                NodeType.NGC40Panel,
                                NodeType.AccutronPanel,
                                NodeType.RtdPod,
                            };
                    }

                    return new List<NodeType>();
                case NodeCategory.Device:
                    return
                        new List<NodeType>
                        {
                        NodeType.DTM, NodeType.HMI, NodeType.IOM
                        };
                case NodeCategory.Controller:
                    // Controller choices depend on the parent. For example, an NGC40Panel parent
                    // allows only HTC, and TC1818, TC1818_SR and TCM18 parents all allow TC1818
                    // and TCM18. GenesisPanel485 is offered both under a Bridge and under another
                    // GenesisPanel485.
                    switch (parent.Type)
                    {
                        case NodeType.Bridge:
                            return new List<NodeType>
                            {
                                NodeType.TCM2,
                                NodeType.TC101,
                                NodeType.TC202,
                                NodeType.ECM,
                                NodeType.T2000,
                                NodeType.TS101,
                                NodeType.TS202,
                                NodeType.GenesisPanel485
                            };

                        case NodeType.Panel:
                            return new List<NodeType>
                            {
                                NodeType.TC1818,
                                NodeType.TCM18,
                                NodeType.TCM2,
                                NodeType.TC101,
                                NodeType.TC202,
                            };
                        case NodeType.GenesisPanel:
                            return new List<NodeType>
                            {
                                NodeType.DCM
                            };
                        case NodeType.GenesisPanel485:
                            return new List<NodeType>
                            {
                                NodeType.GenesisPanel485
                            };
                        // A GenesisDuoPanel parent has its own case but offers no controller
                        // types, so the result is empty, the same as for an unmatched parent.
                        case NodeType.GenesisDuoPanel:
                            return new List<NodeType>
                            {
                            };
                        case NodeType.NVentPanel:
                            return new List<NodeType>
                            {
                                NodeType.NV910, NodeType.NV920
                            };
                        case NodeType.NGC30Panel:
                            return new List<NodeType>
                            {
                                NodeType.NGC30_Module
                            };
                        case NodeType.NGC40Panel:
                            return new List<NodeType>
                            {
                                NodeType.HTC,
                            };
                        case NodeType.AccutronPanel:
                            return new List<NodeType>
                            {
                                NodeType.TS101,
                                NodeType.TS202,
                                NodeType.TS366,
                                NodeType.AS_TS366,
                                NodeType.TS566
                            };
                        case NodeType.SteamPanel:
                            return new List<NodeType>
                            {
                                NodeType.SteamController
                            };
                        case NodeType.RtdPod:
                            return new List<NodeType>
                            {
                                NodeType.DTM
                            };
                        case NodeType.TC1818:
                            return new List<NodeType>
                        {
                            NodeType.TC1818, NodeType.TCM18
                        };
                        case NodeType.TC1818_SR:
                            return new List<NodeType>
                        {
                            NodeType.TC1818, NodeType.TCM18
                        };
                        case NodeType.TCM18:
                            return new List<NodeType>
                        {
                            NodeType.TC1818, NodeType.TCM18
                        };
                    }

                    return new List<NodeType>();
                default:
                    return new List<NodeType>();
            }
        }

        /// <summary>
        /// Groups each NodeType into a NodeCategory. Bridge maps to NetworkDevice rather than
        /// NodeCategory.Bridge, and GetUnassignedItems filters on NetworkDevice. Unknown, None and
        /// Remove map to None, and any value not listed throws ArgumentOutOfRangeException, so each
        /// new NodeType member needs a case here.
        /// </summary>
        private static NodeCategory ToNodeCategory(this NodeType nodeType)
        {
            switch (nodeType)
            {
                case NodeType.Site:
                    return NodeCategory.Site;
                case NodeType.Location:
                    return NodeCategory.Location;
                case NodeType.Bridge:
                    return NodeCategory.NetworkDevice;
                case NodeType.Panel:
                case NodeType.GenesisPanel:
                case NodeType.GenesisDuoPanel:
                case NodeType.T2000Panel:
                case NodeType.NVentPanel:
                case NodeType.NGC30Panel:
                case NodeType.NGC40Panel:
                case NodeType.AccutronPanel:
                case NodeType.SteamPanel:
                case NodeType.RtdPod:
                    return NodeCategory.Panel;
                case NodeType.TCM18:
                case NodeType.TCM2:
                case NodeType.TC1818:
                case NodeType.TC1818_SR:
                case NodeType.TC101:
                case NodeType.TC202:
                case NodeType.T2000:
                case NodeType.NV910:
                case NodeType.NV920:
                case NodeType.NGC30_Module:
                case NodeType.HTC:
                case NodeType.HTC3:
                case NodeType.TS101:
                case NodeType.TS202:
                case NodeType.TS366:
                case NodeType.AS_TS366:
                case NodeType.TS566:
                case NodeType.ECM:
                case NodeType.ECM_C:
                case NodeType.ECM_CL:
                case NodeType.ECM_CH:
                case NodeType.ECM_L:
                case NodeType.ECM_Wireless:
                case NodeType.DCM:
                case NodeType.GenesisPanel485:  
                case NodeType.DTM:
                case NodeType.GenesisDuo:
                case NodeType.GenesisDuoWithLimiter:
                case NodeType.Limiter:
                case NodeType.SteamController:
                    return NodeCategory.Controller;
                case NodeType.HMI:
                case NodeType.DH3:
                case NodeType.IOM:
                    return NodeCategory.Device;
                case NodeType.Unknown:
                    return NodeCategory.None;
                case NodeType.None:
                    return NodeCategory.None;
                case NodeType.Remove:
                    return NodeCategory.None;
                default:
                    throw new ArgumentOutOfRangeException(nameof(nodeType), nodeType, null);
            }
        }

        /// <summary>
        /// Converts by member name: a NetworkNodeType named Site parses to NodeType.Site and then
        /// becomes NodeCategory.Site. Enum.Parse throws ArgumentException when NodeType has no
        /// member with that name.
        /// </summary>
        public static NodeCategory ToNodeCategory(this NetworkNodeType type)
        {
            var nodeType = Enum.Parse<NodeType>(type.ToString());
            return nodeType.ToNodeCategory();
        }

        public static NodeType ToNodeType(this NetworkNodeType type)
        {
            // Uses the same name-based conversion, but an unmatched name yields NodeType.None
            // instead of throwing.
            if (!Enum.TryParse<NodeType>(type.ToString(), out var nodeType))
            {
                return NodeType.None;
            }

            return nodeType;
        }

        public static NetworkNodeType ToQuery(this NodeType type)
        {
            // Converts in the reverse direction by name; Enum.Parse throws for a NodeType that has
            // no NetworkNodeType member of the same name.
            return Enum.Parse<NetworkNodeType>(type.ToString());
        }

        /// <summary>
        /// Sets Assigned on root and on every descendant, depth first; a null root or null child
        /// silently ends that branch.
        /// </summary>
        public static void SetAllAssigned(this NodeData root, bool assigned)
        {
            if (root == null) { return; }
            
            root.Assigned = assigned;
            foreach (var child in root.Children)
            {
                SetAllAssigned(child, assigned);
            }
        }
    }
}
