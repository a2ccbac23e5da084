/*
 * Checks how domain entities record changes. Setting, note and controller-created changes become
 * pending events, and firmware progress reports update an entity's progress state. Each test
 * builds one entity, makes one or two calls on it, and then reads GetPendingEvents or a property.
 * Some tests also turn an event into its outgoing message through JObject to read a single field.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Domain;

public class CircuitSettingEventTests
{
    /// <summary>
    /// Makes a registered circuit with the given settings and a fixed external id; the optional
    /// parts are null or empty.
    /// </summary>
    private static Circuit NewCircuit(params CircuitSetting[] settings) =>
        new(Guid.NewGuid(), Guid.NewGuid(), "P1-CKT1", 1, "0000000a1400010001", settings,
            null, null, new List<RTD>(), null, null, DeviceRegistrationStatus.Registered, true);

    [Fact]
    public void ChangedSettingRaisesCircuitSettingChangedEvent()
    {
        var circuit = NewCircuit(new CircuitSetting(EmbryxCircuitSetting.TemperatureMaintain, "degC", "10"));

        // The stored value is "10" and the new one is "15", so exactly one change event is
        // expected, holding both values.
        circuit.AddSetting(EmbryxCircuitSetting.TemperatureMaintain, "15", Unit.Celsius, Unit.Celsius, 0);

        var changed = Assert.Single(circuit.GetPendingEvents().OfType<CircuitSettingChangedEvent>());
        Assert.Equal(EmbryxCircuitSetting.TemperatureMaintain, changed.SettingType);
        Assert.Equal("10", changed.OldValue);
        Assert.Equal("15", changed.NewValue);
    }

    [Fact]
    public void UnchangedSettingRaisesNoEvent()
    {
        var circuit = NewCircuit(new CircuitSetting(EmbryxCircuitSetting.TemperatureMaintain, "degC", "10"));

        // Sending the value already stored gives no change event.
        circuit.AddSetting(EmbryxCircuitSetting.TemperatureMaintain, "10", Unit.Celsius, Unit.Celsius, 0);

        Assert.Empty(circuit.GetPendingEvents().OfType<CircuitSettingChangedEvent>());
    }

    [Fact]
    public void ChangedAmbientSetpointGoesOutAsATemperatureAndDeadBandAsADifference()
    {
        var circuit = NewCircuit();

        // Each setting is stored in Celsius and shown in Fahrenheit.
        circuit.AddSetting(EmbryxCircuitSetting.AmbientTemperatureSetpoint, "20", Unit.Celsius, Unit.Fahrenheit, 0);
        circuit.AddSetting(EmbryxCircuitSetting.SetPointDeadBandTemperature, "5", Unit.Celsius, Unit.Fahrenheit, 0);

        var shown = circuit.GetPendingEvents().OfType<CircuitSettingChangedEvent>()
            .Select(e => JObject.FromObject(e.ToSettingChangeMessage())["CurrentValue"]!.ToString());
        // The setpoint is a temperature: 20 × 9/5 + 32 = 68.0. The dead band is a difference, so
        // it is only scaled: 5 × 9/5 = 9.0, with no +32 offset.
        Assert.Equal(new[] { "68.0", "9.0" }, shown);
    }

    [Fact]
    public void ReplacingTheSnapshotsOwnNoteKeepsTheOldTextInTheEvent()
    {
        var snapshot = new SystemSnapshot(Guid.NewGuid(), "S1", DateTimeOffset.UtcNow, "", "", new List<Note> { new(1, Guid.NewGuid(), "old") });

        // Replaces the snapshot's own note object, so the event must carry both the old text and
        // the new text.
        snapshot.ReplaceExistingNote(snapshot.Notes[0], "new");

        var changed = Assert.Single(snapshot.GetPendingEvents().OfType<SystemSnapshotNoteChangedEvent>());
        Assert.Equal(("old", "new"), (changed.NoteText, changed.ChangedNoteText));
    }

    [Fact]
    public void InProgressReportForTheRunningVersionWithNoTrackedUpdateIsIgnored()
    {
        var gateway = new Swordfish(Guid.NewGuid(), "gw", "0000000000000000", "1.0", null!, true, null);

        // The report names the version that is already running ("1.0"), and no update is being
        // tracked, so no progress is recorded.
        gateway.RecordFirmwareUpdateProgress("1.0", 50, Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums.FirmwareUpdateStatus.InProgress, DateTimeOffset.UtcNow);

        Assert.Null(gateway.FirmwareUpdateProgress);
    }

    [Fact]
    public void ControllerProgressOf100CompletesTheUpdateAtTheReportTime()
    {
        var controller = TC1818.CreateNew(Guid.NewGuid(), "0000000a1400010000", null, Guid.NewGuid(), "C1");
        // A fixed time lets the test compare the completion date exactly; it must be the report's
        // time, not the clock's.
        var at = new DateTimeOffset(2024, 5, 1, 12, 0, 0, TimeSpan.Zero);

        controller.RecordFirmwareProgress("2.0", 100, at);

        Assert.Equal(at, controller.FirmwareUpdateProgress.UpdateCompletedDate);
    }

    [Fact]
    public void ControllerProgressForANewVersionAfterACompletedUpdateStartsANewUpdate()
    {
        var controller = TC1818.CreateNew(Guid.NewGuid(), "0000000a1400010000", null, Guid.NewGuid(), "C1");
        controller.RecordFirmwareProgress("2.0", 100, DateTimeOffset.UtcNow);

        // A report for "3.0" that arrives after "2.0" completed opens a new update that is in
        // progress at 40.
        controller.RecordFirmwareProgress("3.0", 40, DateTimeOffset.UtcNow);

        Assert.Equal(Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums.FirmwareUpdateStatus.InProgress, controller.FirmwareUpdateProgress.Status);
    }

    [Fact]
    public void DeletingANoteRaisesTheDeletedEvent()
    {
        var note = new Note(7, Guid.NewGuid(), "text");

        Note.DeleteNote(note);

        // The deleted event must be the note's only pending event and must carry the note's id, 7.
        Assert.Equal(7, Assert.IsType<Galvinia.TraceNetCloud.Domain.Events.Notes.NoteDeletedEvent>(Assert.Single(note.GetPendingEvents())).NoteId);
    }

    [Fact]
    public void AddSettingReplacesAnExistingPanelSetting()
    {
        var panel = new GenesisPanel(Guid.NewGuid(), "P1", Guid.NewGuid(), new[] { new PanelSetting(EmbryxPanelSetting.StartupDelay, "s", "10") });

        panel.AddSetting(EmbryxPanelSetting.StartupDelay, "20", "s");

        // Settings are keyed by (setting, index). An AddSetting call without an index replaces the
        // entry at index 0.
        Assert.Equal("20", panel.Settings[(EmbryxPanelSetting.StartupDelay, 0)].CurrentValue);
    }

    [Fact]
    public void ControllerCreatedEventWithoutEntityBuildsItsMessage()
    {
        // The event is built from an initializer alone, with no entity behind it, and it still
        // yields a message with its ControllerType.
        var created = new ControllerCreatedEvent { ControllerId = Guid.NewGuid(), ControllerType = "GenesisDuo", Name = "C1" };

        Assert.Equal("GenesisDuo", JObject.FromObject(created.ToControllerChangedMessage())["ControllerType"]!.ToString());
    }
}
