/*
 * Drives a circuit detail panel that switches between a settings view and a readings view, reloads
 * its data each time parameters are set, and opens a full-screen settings editor dialog.
 * Scope-change handlers on AccessScopesRepository are attached in OnInitialized and detached in
 * Dispose, so Dispose has to run for those subscriptions to be released. ChangeView clears the
 * cached Settings and Readings only when the view really changes, then reloads. OnEditClick opens
 * the dialog and then polls its result until it gets a nonzero Id, after which it queues a
 * rerender.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MatBlazor;
using Microsoft.AspNetCore.Components;
#pragma warning disable CS0618
using Microsoft.AspNetCore.Components.Server;
#pragma warning restore CS0618
using Galvinia.Logging;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.BlazorUI.ViewMappers;
using Galvinia.TraceNetCloud.Command;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Command.Requests;
using Galvinia.TraceNetCloud.Domain.Entities;
using Galvinia.TraceNetCloud.Domain.Extensions;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.Util;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;

public partial class CircuitDetailsBase : ComponentBase
{
    public void Dispose() { this.Dispose(true); }

    /// <summary>
    /// The disposed flag makes any repeated call do nothing. Handlers are detached only when
    /// disposing is true, and the null check skips unsubscribing when the repository was never set.
    /// </summary>
    protected void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (AccessScopesRepository != null)
                {
                    AccessScopesRepository.ScopesChanged -= AccessScopesRepositoryOnScopesChanged;
                    AccessScopesRepository.DeviceScopesChanged -= AccessScopesRepositoryOnDeviceScopesChanged;
                    AccessScopesRepository.DeviceGroupScopesChanged -= AccessScopesRepositoryOnDeviceGroupScopesChanged;
                }
            }

            this.disposed = true;
        }
    }


    [Microsoft.AspNetCore.Components.Inject] protected IReadAPICache<Galvinia.TraceNetCloud.BlazorUI.Models.ReadAPIModel> ReadAPICache { get; set; }
    [Microsoft.AspNetCore.Components.Inject] protected Galvinia.TraceNetCloud.BlazorUI.Services.IStateService StateService { set; get; }
    [Microsoft.AspNetCore.Components.Inject] protected MatBlazor.IMatToaster Toaster { get; set; }
    [Microsoft.AspNetCore.Components.Inject] protected Galvinia.TraceNetCloud.BlazorUI.Interfaces.ISettingsService SettingsService { get; set; }
    [Microsoft.AspNetCore.Components.Inject] protected Galvinia.TraceNetCloud.BlazorUI.Interfaces.IDeviceService DeviceService { get; set; }
    [Microsoft.AspNetCore.Components.Inject] protected Galvinia.TraceNetCloud.BlazorUI.Interfaces.IOneShotService OneShotService { get; set; }

    /// <summary>
    /// Guards Dispose so that unsubscribing happens at most once.
    /// </summary>
    private Boolean disposed = false;

    [Parameter] public String Class { get; set; }
    [Parameter] public Boolean Selected { get; set; }
    [Parameter] public EventCallback<ActiveView> ActiveViewChanged { get; set; }
    [Parameter] public EventCallback<Boolean> SkeletonStateCallback { get; set; }

    

    protected LoadingStatus LoadingStatus { get; set; }
    protected String ErrorMessage { get; set; }
    /// <summary>
    /// Because this defaults to Settings, the first load and the edit button both target the
    /// settings view until ChangeView is called.
    /// </summary>
    protected ActiveView ActiveView { get; set; } = ActiveView.Settings;
    protected ReadingState ReadingState { get; set; } = ReadingState.None;
    protected IList<ConfigurationSetting> Settings { get; set; } = new List<ConfigurationSetting>();
    protected Dictionary<String, List<String>> SettingsValidationErrors { get; set; } = new Dictionary<String, List<String>>();
    protected IList<CircuitReadingObject> Readings { get; set; } = new List<CircuitReadingObject>();
    protected Guid CircuitId { get; set; }

    /// <summary>
    /// Held as display text and starts at "0".
    /// </summary>
    protected String PendingCount { get; set; } = "0";

    protected System.Collections.Generic.List<Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views.CircuitDetailView> Circuits { get; set; }
    = new System.Collections.Generic.List<Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views.CircuitDetailView>();
    protected String[] DeviceIds { get; set; }
    protected Guid DeviceId { get; set; }

    protected override void OnInitialized()
    {
        // Each subscription here is paired with a removal in Dispose(Boolean); adding a new event
        // without its removal would keep the component referenced after disposal.
        AccessScopesRepository.ScopesChanged += AccessScopesRepositoryOnScopesChanged;
        AccessScopesRepository.DeviceScopesChanged += AccessScopesRepositoryOnDeviceScopesChanged;
        AccessScopesRepository.DeviceGroupScopesChanged += AccessScopesRepositoryOnDeviceGroupScopesChanged;
    }
   

    protected override void OnParametersSet()
    {
        // OnParametersSet runs whenever the parent supplies parameters, so both loads repeat on
        // every such update, not just once.
        LoadData();
        LoadPendingCommandsCount();
    }

    protected void ChangeView(ActiveView activeView)
    {
        // Data is cleared only on an actual view change. Selecting the view that is already active
        // just reloads it, with the existing lists still in place.
        if (activeView != this.ActiveView)
        {
            this.Settings.Clear();
            this.Readings.Clear();
        }

        this.ActiveView = activeView;
        LoadData();
    }

    protected void OnEditClick()
    {
        MatDialogResult result = null;
        // The dialog receives its inputs by name. "ActiveView" and "Selected" are always passed,
        // and "Settings" is added only for the settings view.
        var parameters = new Dictionary<String, Object> { { "ActiveView", ActiveView }, { "Selected", Selected } };

        if (ActiveView == ActiveView.Settings)
        {
            parameters.Add("Settings", Settings);

            var options = new MatDialogOptions
            {
                Fullscreen = true,
                PreventDialogClose = true
            };

            result = MatDialogService.Open<Galvinia.TraceNetCloud.BlazorUI.Components.Dialog.EditSettings>
                ("Edit Configuration Parameters", parameters, options);
        }

        // The outer task runs on the thread pool and is not awaited, so OnEditClick returns at
        // once. The inner loop yields with Task.Delay(0) until the dialog result has a nonzero Id.
        // InvokeAsync then runs StateHasChanged on the renderer's context, because it cannot be
        // called directly from a pool thread.
        Task.Run(async () =>
        {
            await Task.Run(async () =>
            {
                while (result.Id == 0)
                {
                    await Task.Delay(0);
                }
            });

            await InvokeAsync(StateHasChanged);
        });
    }

    protected void OnFocusModeOneShotSetting()
    {
        // Sends the FocusMode command scheme for the current CircuitId.
        OneShotService.SendOneShotCommands(CircuitId, CommandScheme.FocusMode);
    }
}
