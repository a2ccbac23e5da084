/*
 * Renders each dialog with bUnit the way its caller opens it, then drives it through CSS-selected
 * markup. Commands are captured with Record, or made to throw, and query results are supplied with
 * Answer. Open returns the dialog container together with a task for the dialog's result. Where a
 * step ends in a render, the test waits with WaitForAssertion or WaitForElement. Where the work
 * continues in the background with nothing re-rendered, the test polls with SpinWait. Roles and
 * singleton services are set before the component under test is rendered.
 */
using Blazor.ModalDialog;
using Bunit;
using Galvinia.TraceNetCloud.BlazorUI.Components;
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Isos.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Locations.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Models;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Pages;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Queries;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Concurrent;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUIViews;

/// <summary>
/// Each dialog a job goes through, opened as its caller opens it and used through its markup; its
/// service sends the job's command to the (recorded) command handler.
/// </summary>
public sealed class DialogTests : ViewTestContext
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets its own id, used as the
    /// device or circuit id it checks.
    /// </summary>
    private readonly Guid _circuitId = Guid.NewGuid();

    [Fact]
    public void Acknowledging_an_alarm_from_its_badge_sends_the_request_and_saves_the_note()
    {
        // Both commands are recorded: one click on the alarm action must produce an
        // acknowledgement and a note.
        var acks = Record<RequestAlarmAcknowledgementCommand>();
        var notes = Record<AddNoteCommand>();
        // The container is rendered first so the dialog the badge opens appears in its markup, and
        // later finds target the container, not the badge.
        var container = RenderComponent<ModalDialogContainer>();
        // DeviceIndex 2 and TemperatureHigh are set here so the acknowledgement can be checked
        // field by field below.
        var badge = RenderComponent<AlarmBadge>(p => p
            .Add(b => b.Alarms, new List<Alarm> { new() { Name = "High Temperature Alarm", DeviceId = _circuitId, DeviceIndex = 2, State = EmbryxAlarmState.Active, Type = EmbryxAlarmType.TemperatureHigh, AlarmAction = AlarmAction.Acknowledge } })
            .Add(b => b.CircuitId, _circuitId)
            .Add(b => b.IconPath, "/images/thermometer.png")
            .Add(b => b.Title, "Temperature Alarms"));

        badge.Find(".alarm-badge").Click();
        container.Find("textarea.alarm-note").Input("High Temperature Alarm Active Alarm: heater checked");
        container.Find("button.alarm-action").Click();

        // The acknowledgement is sent asynchronously, so the test waits up to 5 seconds for
        // exactly one before reading it.
        container.WaitForAssertion(() => Assert.Single(acks.Commands), TimeSpan.FromSeconds(5));
        var ack = acks.Commands.Single();
        Assert.Equal((_circuitId, 2, EmbryxAlarmType.TemperatureHigh), (ack.DeviceId, ack.DeviceIndex, ack.EmbryxAlarmType));
        var note = Assert.Single(notes.Commands);
        Assert.Equal((_circuitId, "High Temperature Alarm Active Alarm: heater checked"), (note.DeviceId, note.NoteText));
        // After the request, the alarm's badge text must contain Pending, which only shows after a
        // later render.
        container.WaitForAssertion(() => Assert.Contains("Pending", container.Find(".alarm-item .badge").TextContent));
    }

    [Fact]
    public void A_note_from_a_badge_without_a_circuit_id_is_saved_against_the_alarm_s_device()
    {
        // The acknowledgement is recorded here too, but only the note is checked.
        Record<RequestAlarmAcknowledgementCommand>();
        var notes = Record<AddNoteCommand>();
        var container = RenderComponent<ModalDialogContainer>();
        // No CircuitId and no DeviceIndex are passed, so the note's DeviceId can only come from
        // the alarm's DeviceId.
        var badge = RenderComponent<AlarmBadge>(p => p
            .Add(b => b.Alarms, new List<Alarm> { new() { Name = "High Temperature Alarm", DeviceId = _circuitId, State = EmbryxAlarmState.Active, Type = EmbryxAlarmType.TemperatureHigh, AlarmAction = AlarmAction.Acknowledge } }));

        badge.Find(".alarm-badge").Click();
        container.Find("textarea.alarm-note").Input("High Temperature Alarm Active Alarm: heater checked");
        container.Find("button.alarm-action").Click();

        container.WaitForAssertion(() => Assert.Equal(_circuitId, Assert.Single(notes.Commands).DeviceId), TimeSpan.FromSeconds(5));
    }

    [Fact]
    public void A_note_written_in_the_notes_dialog_is_added_to_every_selected_circuit()
    {
        var notes = Record<AddNoteCommand>();
        // Two selected rows; one AddNoteCommand per row is expected, in the rows' order.
        var rows = new List<DashboardViewItem> { new() { CircuitId = _circuitId, CircuitName = "HT-101" }, new() { CircuitId = Guid.NewGuid(), CircuitName = "HT-102" } };
        var (container, _) = Open<NotesModal>("Add Note", new ModalDialogParameters { { "SelectedRows", rows } });

        // Clicking the circle button reveals the note textarea, which is awaited rather than found
        // at once.
        container.Find(".circle-button").Click();
        var text = container.WaitForElement("textarea.note-body");
        text.Input("Insulation replaced");
        text.Blur();

        // The notes are saved after the blur is handled, on the renderer's own schedule.
        container.WaitForAssertion(() => Assert.Equal(rows.Select(r => (r.CircuitId, "Insulation replaced")), notes.Commands.Select(n => (n.DeviceId, n.NoteText))), TimeSpan.FromSeconds(5));
    }

    [Fact]
    public async Task Saving_the_edit_settings_dialog_requests_the_circuit_settings_update_and_closes_it()
    {
        var updates = Record<UpdateCircuitSettingsCommand>();
        // The setting's current Value is 40 and its RequestedValue is 30, so the dialog has a
        // change to send.
        var (container, result) = Open<EditSettingsModal>("Edit Settings", new ModalDialogParameters
        {
            { "DeviceId", _circuitId },
            { "NewSettings", new List<ConfigurationSetting> { new() { SettingType = "MaintainTemp", DisplayName = "Maintain Temperature", Value = "40", RequestedValue = "30" } } },
        });

        container.Find("button.save-settings").Click();

        // The result task completes with Success only once the dialog closes after saving; it is
        // awaited for up to 5 seconds.
        Assert.True((await result.WaitAsync(TimeSpan.FromSeconds(5))).Success);
        var update = Assert.Single(updates.Commands);
        // ValidateOnly must be false: a real update, not only a check.
        Assert.False(update.ValidateOnly);
        Assert.Equal(_circuitId, update.DeviceId);
        // ChangedSettings is expected to hold the pair (MaintainTemp, 0) for the edited setting.
        Assert.Contains(("MaintainTemp", (byte)0), update.ChangedSettings);
        Assert.Empty(container.FindAll(".edit-settings-modal"));
    }

    [Fact]
    public void A_rejected_settings_update_keeps_the_dialog_open_with_the_error_under_its_setting()
    {
        // The handler throws a validation exception whose Data is keyed by setting type. The
        // dialog must show that entry under the MaintainTemp field and the exception's message in
        // its alert.
        Record<UpdateCircuitSettingsCommand>(_ =>
        {
            var rejection = new TraceNetCloudValidationException("Settings are not valid");
            rejection.Data["MaintainTemp"] = "Must be below the high temperature alarm";
            throw rejection;
        });
        var (container, result) = Open<EditSettingsModal>("Edit Settings", new ModalDialogParameters
        {
            { "DeviceId", _circuitId },
            { "NewSettings", new List<ConfigurationSetting> { new() { SettingType = "MaintainTemp", DisplayName = "Maintain Temperature", Value = "400" } } },
        });

        container.Find("button.save-settings").Click();

        container.WaitForAssertion(() => Assert.Equal("Must be below the high temperature alarm", container.Find(".invalid-feedback").TextContent));
        Assert.Contains("Settings are not valid", container.Find(".alert-danger").TextContent);
        // The result task has not completed, which shows the dialog stayed open after the
        // rejection.
        Assert.False(result.IsCompleted);
    }

    [Fact]
    public void Choosing_a_power_state_and_confirming_changes_it_on_every_selected_circuit()
    {
        var changes = Record<ChangeCircuitPowerStateCommand>();
        var rows = new List<DashboardViewItem> { new() { CircuitId = _circuitId, CircuitName = "HT-101" }, new() { CircuitId = Guid.NewGuid(), CircuitName = "HT-102" } };
        var (container, _) = Open<PowerStateModal>("Power State Modal", new ModalDialogParameters
        {
            { "PowerStateOptions", new List<SettingOption> { new() { DisplayName = "Enabled", Value = CircuitPowerStateSetting.Enabled }, new() { DisplayName = "Disabled", Value = CircuitPowerStateSetting.Disabled } } },
            { "SelectedDashboardItems", rows },
        });

        // Index 1 picks the second option rendered, Disabled, which the assertion expects on both
        // circuits.
        container.FindAll(".power-state-modal .bg-white")[1].Click();
        container.WaitForElements(".message-box-buttons button").First(b => b.TextContent == "Yes").Click();

        // The dialog closes after the first circuit; the rest are sent without a render to wait on.
        SpinWait.SpinUntil(() => changes.Commands.Count == 2, TimeSpan.FromSeconds(5));
        // Both rows must be changed, in order, to Disabled.
        Assert.Equal(rows.Select(r => (r.CircuitId, CircuitPowerStateSetting.Disabled)), changes.Commands.Select(c => (c.CircuitId, c.Setting)));
    }

    [Fact]
    public async Task The_power_state_dialog_reloads_the_data_after_every_selected_circuit_is_changed()
    {
        var changes = Record<ChangeCircuitPowerStateCommand>();
        // Records how many changes had been sent at the moment ReloadData ran. The expected 2
        // proves the reload came after both circuits.
        var changedAtReload = new TaskCompletionSource<int>();
        var rows = new List<DashboardViewItem> { new() { CircuitId = _circuitId, CircuitName = "HT-101" }, new() { CircuitId = Guid.NewGuid(), CircuitName = "HT-102" } };
        var (container, _) = Open<PowerStateModal>("Power State Modal", new ModalDialogParameters
        {
            { "PowerStateOptions", new List<SettingOption> { new() { DisplayName = "Enabled", Value = CircuitPowerStateSetting.Enabled }, new() { DisplayName = "Disabled", Value = CircuitPowerStateSetting.Disabled } } },
            { "SelectedDashboardItems", rows },
            { "ReloadData", EventCallback.Factory.Create(this, () => changedAtReload.TrySetResult(changes.Commands.Count)) },
        });

        container.FindAll(".power-state-modal .bg-white")[1].Click();
        container.WaitForElements(".message-box-buttons button").First(b => b.TextContent == "Yes").Click();

        Assert.Equal(2, await changedAtReload.Task.WaitAsync(TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public async Task Ping_sends_the_count_and_colour_to_the_device()
    {
        var pings = Record<PingControllerCommand>();
        var (container, result) = Open<PingModal>("Ping Bridge-1", new ModalDialogParameters { { "DeviceId", _circuitId } });

        // The count is typed as "3" and the colour as "#ff8000". The command must carry 3 and the
        // integer 0xFF8000 (16744448), the colour's hex digits read as one number.
        container.Find("#ping-count").Change("3");
        container.Find("#ping-color").Change("#ff8000");
        container.Find("button.ping-send").Click();

        Assert.True((await result.WaitAsync(TimeSpan.FromSeconds(5))).Success);
        // The recorded command is compared as a whole with one built from the same id, count and
        // colour.
        Assert.Equal(new PingControllerCommand(_circuitId, 3, 0xFF8000), Assert.Single(pings.Commands));
    }

    [Fact]
    public void Deleting_an_isometric_asks_first_then_deletes_it()
    {
        var deletes = Record<DeleteIsoCommand>();
        // The circuit has one isometric, with IsoId 42, which the delete command must carry.
        Answer<GetIsoByDeviceIdQuery, IsoDetailView>(_ => new IsoDetailView { Isos = [new IsoDetailViewItem { IsoId = 42, IsoName = "HT-101 iso.pdf" }] });
        var isometrics = RenderComponent<Isometrics>(p => p.Add(i => i.CircuitId, _circuitId).Add(i => i.Selected, true));

        isometrics.WaitForElement(".isometric .mdi-trash-can").Click();
        // Clicking the trash icon alone sends nothing; the delete waits for the Yes in the modal
        // footer.
        Assert.Empty(deletes.Commands);
        isometrics.FindAll(".modal-footer button").First(b => b.TextContent == "Yes").Click();

        Assert.Equal(42, Assert.Single(deletes.Commands).IsoId);
    }

    [Fact]
    public void Locking_out_a_circuit_from_its_header_asks_yes_or_no_and_sends_the_change_on_yes()
    {
        var changes = Record<ChangeCircuitLockoutTagOutCommand>();
        // Empty answers for setting options and latest alarms, so the header renders with no data
        // from them.
        Answer<GetSettingOptionsByControllerTypeAndSettingTypeQuery, List<SettingOption>>(_ => []);
        Answer<GetLatestCircuitAlarmsByDeviceIdQuery, ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>>>(_ => new());
        // The test runs with the Admin role.
        Authorization.SetRoles("Admin");
        // The current lockout value is Off, so confirming is expected to send
        // LockoutTagOutValue.On.
        Services.GetRequiredService<ICircuitDetailService>().Circuit = new CircuitDetailView { CircuitId = _circuitId, LockoutTagOut = new ConfigurationSetting { DisplayName = "Lockout/Tagout", Value = "Off" } };
        var container = RenderComponent<ModalDialogContainer>();
        var header = RenderComponent<CircuitOverviewHeader>();

        header.Find(".lockoutTagOutStatus").Click();
        container.WaitForElements(".message-box-buttons button").First(b => b.TextContent == "Yes").Click();

        // The change is sent in the background after the dialog closes, with no render to wait on.
        SpinWait.SpinUntil(() => changes.Commands.Count == 1, TimeSpan.FromSeconds(5));
        var change = Assert.Single(changes.Commands);
        Assert.Equal((_circuitId, LockoutTagOutValue.On), (change.CircuitId, change.Setting));
    }

    [Fact]
    public void The_history_chart_of_an_unlisted_circuit_keeps_each_change_after_a_two_decimal_reading()
    {
        // Two readings an hour apart: 20.04, which has two decimals, and then 25.0.
        var start = DateTimeOffset.Now.AddHours(-2);
        var site = new SiteOverviewView();
        // ShowInList is false, so the circuit is in the site overview but not listed.
        site.Panels.Add(new SiteOverviewPanelView { Name = "Panel A", Circuits = [new SiteOverviewCircuitView { CircuitId = _circuitId, ExternalId = "0001", CircuitName = "HT-101", ShowInList = false }] });
        Answer<GetSiteOverviewQuery, SiteOverviewView>(_ => site);
        Answer<GetCircuitDetailQuery, CircuitDetailView>(_ => new CircuitDetailView { CircuitId = _circuitId });
        Answer<GetCircuitReadingsQuery, CircuitReadingsView>(_ => new CircuitReadingsView(
            [new TimeValueViewItem { DateTime = start, Value = 20.04 }, new TimeValueViewItem { DateTime = start.AddHours(1), Value = 25.0 }], [], _circuitId, 0, []));

        // The circuit is chosen through the page's string parameter, not a Guid.
        var chart = RenderComponent<NewHistoryChart>(p => p.Add(c => c.CircuitParameter, _circuitId.ToString()));

        // The third argument of the createChart interop call holds the series. The first series
        // must give 20.0, 20.0, 25.0, 25.0: 20.04 is drawn as 20.0, and the two readings give four
        // points.
        chart.WaitForAssertion(() => Assert.Equal([20.0, 20.0, 25.0, 25.0],
            ((List<ChartObject>)JSInterop.VerifyInvoke("createChart").Arguments[2]!)[0].Data.Select(point => (double)point[1])));
    }

    [Fact]
    public void A_settings_form_with_two_categories_shows_the_card_management_block_once()
    {
        // Two categories and one installed device are passed in.
        var form = RenderComponent<SettingsForm>(p => p
            .Add(f => f.NewSettings, [])
            .Add(f => f.SelectLists, [new SelectListObject { Category = "Firmware" }, new SelectListObject { Category = "Network" }])
            .Add(f => f.InstalledDevices, [new SerialNumberMapping { SerialNumber = "12" }]));

        // Three category blocks appear for the two categories, while the card management select
        // appears only once.
        Assert.Equal(3, form.FindAll(".setting-category").Count);
        Assert.Single(form.FindAll("#cardManagementOperationSelect"));
    }

    [Fact]
    public void A_second_lockout_change_keeps_the_warning_bar_shown()
    {
        // Empty answers for active alarms and circuit statuses, so the dashboard service has no
        // data.
        Answer<GetActiveAlarmsQuery, ActiveAlarmView>(_ => new());
        Answer<GetCircuitStatusesQuery, IEnumerable<CircuitStatusView>>(_ => []);
        var bar = RenderComponent<WarningBar>();
        // The dashboard service's CircuitsLockedOut is invoked twice on the component's
        // dispatcher, as two lockout changes.
        var lockedOut = Services.GetRequiredService<IAlarmsDashboardService>().CircuitsLockedOut;

        bar.InvokeAsync(lockedOut);
        bar.InvokeAsync(lockedOut);

        // After both changes exactly one yellow bar is shown: still present, and not duplicated.
        Assert.Single(bar.FindAll(".yellow-bar"));
    }

    [Fact]
    public void Refusing_to_remove_a_node_with_children_keeps_the_pending_removal_of_another_node()
    {
        // The tree has site01 with the children North and South; only North has no children of its
        // own.
        var deletes = Record<DeleteLocationCommand>();
        Guid siteId = Guid.NewGuid(), northId = Guid.NewGuid();
        Answer<GetNetworkManagementTreeQuery, NetworkManagementTreeView>(_ => new NetworkManagementTreeView { NetworkManagementTreeViewNodes = [new NetworkNodeData { Id = siteId, Name = "site01", Type = NetworkNodeType.Site, Children = [
            new NetworkNodeData { Id = northId, ParentId = siteId, Name = "North", Type = NetworkNodeType.Location },
            new NetworkNodeData { Id = Guid.NewGuid(), ParentId = siteId, Name = "South", Type = NetworkNodeType.Location }] }] });
        Answer<GetNetworkNodeSettingsQuery, NetworkNodeSettings>(_ => new());
        // A connection string provider is registered in place of the default before the page is
        // rendered.
        Services.AddSingleton<IConnectionStringProvider>(new UnreachableDatabase());
        Authorization.SetRoles("Admin");
        var container = RenderComponent<ModalDialogContainer>();
        var page = RenderComponent<NetworkManagement>();

        // North is removed and confirmed with Yes, which marks its removal as pending.
        page.WaitForElements(".network-node .dropzone").First(n => n.TextContent.Contains("North")).Click();
        page.Find(".toolbox-remove").Click();
        container.WaitForElements(".message-box-buttons button").First(b => b.TextContent == "Yes").Click();
        // Removing site01, which has children, is confirmed, and the refusal message is dismissed
        // with OK.
        page.WaitForElements(".network-node .dropzone").First(n => n.TextContent.Contains("site01")).Click();
        page.Find(".toolbox-remove").Click();
        container.WaitForElements(".message-box-buttons button").First(b => b.TextContent == "Yes").Click();
        container.WaitForElements(".message-box-buttons button").First(b => b.TextContent == "OK").Click();
        // Saving is confirmed with Yes, and that sends the pending removals.
        page.FindAll("button").First(b => b.TextContent.Contains("Save")).Click();
        container.WaitForElements(".message-box-buttons button").First(b => b.TextContent == "Yes").Click();

        // The delete is sent in the background, so the test polls for it. It must be exactly one
        // command, for North's LocationId.
        SpinWait.SpinUntil(() => deletes.Commands.Count == 1, TimeSpan.FromSeconds(5));
        Assert.Equal(northId, Assert.Single(deletes.Commands).LocationId);
    }
}
