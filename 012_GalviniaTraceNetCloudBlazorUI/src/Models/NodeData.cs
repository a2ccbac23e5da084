/*
 * Holds one node of a network tree, with its child list, display and filter flags, firmware fields
 * and comm status. Each recursive method walks the subtree depth-first from the node it is called
 * on. They reset filter visibility, search by id, or count comm errors and pending firmware
 * updates. The counters pass a running total down the recursion. HasChildren, CommError, Alert and
 * skipDisplay are worked out again on each read from the node's current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class NodeData
    {
        private string _name;

        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public string Name
        {
            get => _name;
            set => _name = value;
        }
        public bool HasChildren => Children.Any();
        public bool Collapsed { get; set; }
        /// <summary>
        /// Returns false only when the node is not a GenesisDuoPanel and has no direct SteamPanel
        /// children. Any GenesisDuoPanel, or a node with one or more SteamPanel children, gives
        /// true.
        /// </summary>
        public bool skipDisplay {
            get {
                if (Type != NodeType.GenesisDuoPanel)
                {
                    if (Children
                            .Where(x => x.Type == NodeType.SteamPanel)
                            .ToArray().Length == 0)
                    {
                        return false;
                    }
                }

                return true;
            } 
        }
        public bool Assigned { get; set; } = true;
        public bool FocusModeActive { get; set; }
        public bool CollapsedOnFilter { get; set; } = true;
        public bool PassedFilter { get; set; } = true;
        public bool ShowOnFilter { get; set; } = true;
        public NodeType Type { get; set; } = NodeType.None;
        public NodeCategory Category { get; set; } = NodeCategory.None;
        public NetworkItemStatus Status { get; set; } = NetworkItemStatus.Active;
        public string AlertMessage { get; set; } = string.Empty;
        public List<NodeData> Children { get; set; } = new List<NodeData>();
        public CommStatus CommStatus { get; set; }
        /// <summary>
        /// Any CommStatus other than None counts as an error.
        /// </summary>
        public bool CommError => CommStatus != CommStatus.None;
        public bool Alert => !string.IsNullOrEmpty(AlertMessage);
        public string FirmwareVersion { get; set; }
        public string PendingFirmwareVersion { get; set; }
        public string FirmwareUpdateProgressPercentage { get; set; }
        public string Address { get; set; }
        public string ExternalId { get; set; } = string.Empty;
        public int? NumberOfChildren { get; set; }
        public string SerialNumber { get; set; }
        public int PendingChanges { get; set; }
        public List<ConfigurationSetting> CreationSettings = new List<ConfigurationSetting>();

        /// <summary>
        /// Sets ShowOnFilter on this node and on every descendant, undoing any filter hiding in the
        /// subtree.
        /// </summary>
        public void ShowNetwork()
        {
            ShowOnFilter = true;

            foreach (var child in Children)
            {
                child.ShowNetwork();
            }
        }
        
        /// <summary>
        /// Searches pre-order: the node checks itself before its children, and the first match
        /// found depth-first is returned. Returns null if no node in the subtree has the id.
        /// </summary>
        public NodeData? FindNode(Guid id)
        {
            if (Id == id) return this;

            foreach (var child in Children)
            {
                var node = child.FindNode(id);
                if (node != null) return node;
            }

            return null;
        }

        /// <summary>
        /// The running total enters each call and comes back larger. For example, a root with an
        /// error and two children, one with an error, goes 0 to 1, then 1, then 2.
        /// </summary>
        public int GetTotalCommErrors(int total = 0)
        {
            if (CommError) total++;

            foreach (var item in Children)
            {
                total = item.GetTotalCommErrors(total);
            }

            return total;
        }
        
        public int GetTotalPendingFirmwareUpdates(int total = 0)
        {
            // A null, empty or whitespace-only pending version is not counted.
            if (!string.IsNullOrWhiteSpace(PendingFirmwareVersion)) total++;

            foreach (var item in Children)
            {
                total = item.GetTotalPendingFirmwareUpdates(total);
            }

            return total;
        }
    }
}
