/*
 * Runs the circuit and controller setting validators against the rule messages shipped with the
 * code. Each test builds a dictionary keyed by (setting, index), validates it for one device type,
 * and checks IsValid or the error text. Values are chosen on both sides of a range edge, or in
 * both orders for a rule that compares two settings.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Circuits;
using Galvinia.TraceNetCloud.Domain.Services.Controllers;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Domain;

/// <summary>
/// The rule engine with the shipped rulemessage.json: a value is checked against the range its
/// setting allows on the given controller type.
/// </summary>
public class SettingValidationTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own message service.
    /// </summary>
    private readonly IRuleValidationMessageService _messages = new RuleValidationMessageService();

    [Fact]
    public void CircuitLowCurrentAlarmInsideHtcRangeIsValid()
    {
        var service = new CircuitSettingValidationService(_messages);
        var settings = new Dictionary<(EmbryxCircuitSetting, byte), UnitValue>
        {
            // 5 A lies inside the HTC range for the low current alarm.
            [(EmbryxCircuitSetting.CurrentLowAlarm, 0)] = new UnitValue("A", "5")
        };

        Assert.True(service.ValidateCircuitSettingsAtIndex0(settings, DeviceType.HTC).IsValid);
    }

    [Fact]
    public void CircuitLowCurrentAlarmAboveHtcRangeIsInvalid()
    {
        var service = new CircuitSettingValidationService(_messages);
        var settings = new Dictionary<(EmbryxCircuitSetting, byte), UnitValue>
        {
            // 61 A lies above that range.
            [(EmbryxCircuitSetting.CurrentLowAlarm, 0)] = new UnitValue("A", "61")
        };

        var result = service.ValidateCircuitSettingsAtIndex0(settings, DeviceType.HTC);

        Assert.False(result.IsValid);
        // The error text comes from the rule messages and must say that the value is out of range.
        Assert.Contains(result.Errors, e => e.ErrorMessage.Contains("out of range"));
    }

    [Fact]
    public void CircuitHighCurrentAlarmMustNotBeBelowLowCurrentAlarm()
    {
        var service = new CircuitSettingValidationService(_messages);
        Dictionary<(EmbryxCircuitSetting, byte), UnitValue> Alarms(string low, string high) => new()
        {
            [(EmbryxCircuitSetting.CurrentLowAlarm, 0)] = new UnitValue("A", low),
            [(EmbryxCircuitSetting.CurrentHighAlarm, 0)] = new UnitValue("A", high)
        };

        Assert.True(service.ValidateCircuitSettingsAtIndex0(Alarms("5", "20"), DeviceType.HTC).IsValid);
        // Low 20 and high 5 are each acceptable alone but fail the rule that the high alarm may
        // not be below the low one.
        Assert.False(service.ValidateCircuitSettingsAtIndex0(Alarms("20", "5"), DeviceType.HTC).IsValid);
    }

    [Fact]
    public void ControllerSoftStartInsideAndOutsideTcm2Range()
    {
        var service = new ControllerSettingValidationService(_messages);
        Dictionary<(EmbryxControllerSetting, byte), UnitValue> Soft(string value) =>
            new() { [(EmbryxControllerSetting.ControlSoftStart, 0)] = new UnitValue("s", value) };

        Assert.True(service.ValidateControllerSettings(Soft("8"), DeviceType.TCM2).IsValid);
        // 8 passes and 9 fails, so the TCM2 soft-start limit is at least 8 and below 9.
        Assert.False(service.ValidateControllerSettings(Soft("9"), DeviceType.TCM2).IsValid);
    }
}
