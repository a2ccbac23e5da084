/*
 * Groups the pending changes for one node and exposes that node's name, type and id, together with
 * a flag that NetworkChanges sets while the node's changes are being saved.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class NodeChanges
    {
        private NodeData _item { get; set; } = new();
        public List<INetworkChange> Changes { get; set; } = new();
        public NodeChanges(NodeData item)
        {
            _item = item;
        }

        public string NodeName => _item.Name;
        public NodeType NodeType => _item.Type;
        public Guid NodeId => _item.Id;

        public bool currentlySaving { get; set; }
    }
}
