/*
 * Backs a view of pending network changes supplied by a parent. On initialization it subscribes to
 * the shared NetworkChanges object's StateChanged event and re-renders whenever that event fires.
 * Undo and save clicks go to delegates supplied by the parent.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.BlazorUI.Services;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    public class ChangesBase : ComponentBase
    {
        [Parameter]
        public NetworkChanges NetworkChanges { get; set; }

        [Parameter]
        public Action<INetworkChange> UndoChange { get; set; }

        [Parameter]
        public Action SaveChanges { get; set; }

        [Parameter]
        public Action NetworkStateChanged { get; set; }

        [Parameter]
        public UpdatingStatus UpdatingStatus { get; set; }

        public void StateChanged()
        {
            // Fire-and-forget. InvokeAsync puts StateHasChanged on the renderer's dispatcher, so
            // this works even when it is called from a non-UI thread.
            _ = Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        protected async Task OnUndoClicked(INetworkChange change)
        {
            // UndoChange runs on the renderer's dispatcher, so any state it changes is touched in
            // the component's own context.
            await InvokeAsync(() =>
            {
                UndoChange(change);
            });
        }

        protected void OnStateChanged()
        {
            _ = Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        protected async Task OnSaveClicked()
        {
            // SaveChanges runs on the thread pool, so the click handler finishes without running
            // the save on the UI context.
            await Task.Run(SaveChanges);
        }

        protected override void OnInitialized()
        {
            // OnStateChanged re-renders through the same dispatcher path as StateChanged.
            NetworkChanges.StateChanged += OnStateChanged;
        }
    }
}
