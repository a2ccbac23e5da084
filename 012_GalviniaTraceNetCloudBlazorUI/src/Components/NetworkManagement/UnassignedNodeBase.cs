/*
 * Base for a row showing an unassigned node that can be dragged, collapsed and pinged. Dragging
 * sets an inline highlight style and reports the node through OnDragStart; ending the drag clears
 * the style. Collapse state and communication-error styling are read from, and written to, the
 * NodeData passed in.
 */
using Blazor.ModalDialog;
using Microsoft.AspNetCore.Components;
using System;
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.BlazorUI.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    public class UnassignedNodeBase : ComponentBase
    {

        /// <summary>
        /// Holds inline CSS declarations rather than class names. It is set on drag start and
        /// emptied on drag end.
        /// </summary>
        protected string HighlightClass = string.Empty;
        /// <summary>
        /// A collapsed node shows a right-pointing arrow. An expanded one shows the same arrow
        /// rotated 90 degrees.
        /// </summary>
        protected string collapseCss
        {
            get
            {                
                return Data.Collapsed ? "mdi mdi-menu-right" : "mdi mdi-menu-right mdi-rotate-90";
            }
        }
        protected string TextStyle
        {
            get
            {
                // Nodes with a communication error are shown in grey italics; otherwise no inline
                // style is applied.
                return Data.CommError ? "font-style: italic; color: #aaaaaa;" : string.Empty;
            }
        }

        [Inject]
        protected IModalDialogService ModalDialog { get; set; }
        [Parameter]
        public NodeData Data { get; set; }
        [Parameter]
        public bool Indent { get; set; } = true;
        [Parameter]
        public Action<NodeData> OnDragStart { get; set; }
        [Parameter]
        public string Icon { get; set; }
        protected void HandleDragStart()
        {
            HighlightClass = "background-color: #7bd1df !important;";
            OnDragStart(Data);
        }
        protected void HandleDragEnd()
        {
            HighlightClass = string.Empty;
        }

        protected void HandleCollapseClick()
        {
            // Changes the shared NodeData itself, so the parent and later renders see the new
            // collapse state.
            Data.Collapsed = !Data.Collapsed;            
        }

        /// <summary>
        /// async void, so callers cannot await the dialog. The node's Id is passed to the ping
        /// dialog as DeviceId, and its Name is used in the title.
        /// </summary>
        public async void OpenPingModal()
        {
            var options = new ModalDialogOptions
            {
                Style = "liquid-modal-dialog alarm-modal-body",
                BackgroundClickToClose = true,
            };
            

            var dialogParameters = new ModalDialogParameters()
            {
                { "DeviceId", Data.Id }
            };
            

            await ModalDialog.ShowDialogAsync<PingModal>($"Ping {Data.Name}", options, dialogParameters);
        }
    }
}
