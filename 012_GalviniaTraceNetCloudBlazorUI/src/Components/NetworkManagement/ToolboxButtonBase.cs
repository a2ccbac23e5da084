/*
 * Base for toolbox buttons that can be clicked or dragged, with drag feedback shown through
 * dragClass. Click and drag start pass this button's Data to the parent's callbacks. Only the item
 * whose type is Remove accepts drops, and it hands the dragged node, taken from DraggedItem as
 * supplied by the parent, to OnDrop.
 */
using Microsoft.AspNetCore.Components;
using System;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    public class ToolboxButtonBase : ComponentBase
    {
        protected string dragClass = string.Empty;
        [Parameter]
        public NodeData Data { get; set; }        
        [Parameter]
        public string Title { get; set; }  
        [Parameter]
        public Action<NodeData> OnDragStart { get; set; }
        [Parameter]
        public Action<NodeData> OnDrop { get; set; }        
        [Parameter]
        public Action<NodeData> OnClick { get; set; }
        [Parameter]
        public string Icon { get; set; }
        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public string CssClass { get; set; } = "toolbox-item";
        [Parameter]
        public bool Draggable { get; set; } = true;
        [Parameter]
        public NodeData DraggedItem { get; set; }
        protected void HandleDragStart()
        {
            dragClass = "bg-secondary";
            // The callback is invoked directly, so the parent must supply OnDragStart whenever
            // Draggable allows dragging.
            OnDragStart(Data);
        }

        protected void HandleDragEnd()
        {
            dragClass = "";
        }

        /// <summary>
        /// Shows the drop highlight only while something is being dragged and only on the Remove
        /// item.
        /// </summary>
        protected void HandleDragEnter()
        {
            if (DraggedItem == null)
                return;

            if (Data.Type == NodeType.Remove)
            {
                dragClass = "toolbox-can-drop";
            }
        }
        protected void HandleDragLeave()
        {
            dragClass = "";
        }
        
        /// <summary>
        /// Drops onto any item other than Remove are ignored. On Remove, the highlight is cleared
        /// after OnDrop runs.
        /// </summary>
        protected void HandleDrop()
        {
            if (Data.Type == NodeType.Remove)
            {
                OnDrop(DraggedItem);                
                dragClass = "";
            }
        }
        protected void HandleClick()
        {
            OnClick(Data);
        }
    }
}
