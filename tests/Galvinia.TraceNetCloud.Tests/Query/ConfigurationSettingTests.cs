/*
 * Checks that ConfigurationSetting values holding enums of different setting types compare with
 * each other, so a list mixing circuit and controller settings sorts without failing.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Query;

public class ConfigurationSettingTests
{
    [Fact]
    public void A_devices_controller_and_circuit_settings_sort_in_one_list()
    {
        var circuit = new ConfigurationSetting { SettingEnum = EmbryxCircuitSetting.TemperatureLowAlarm };
        var controller = new ConfigurationSetting { SettingEnum = EmbryxControllerSetting.Description };
        var settings = new List<ConfigurationSetting> { circuit, controller };

        settings.Sort();

        // Different enum types must not compare equal, and swapping the operands must flip the
        // sign of the result.
        Assert.NotEqual(0, circuit.CompareTo(controller));
        Assert.Equal(-Math.Sign(controller.CompareTo(circuit)), Math.Sign(circuit.CompareTo(controller)));
    }
}
