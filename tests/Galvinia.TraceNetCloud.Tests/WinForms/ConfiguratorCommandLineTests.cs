/*
 * Calls the Configurator's private static ReadCommandLineArguments by reflection and reads back
 * the three static fields it sets. The tests cover switch prefixes and case, a switch in place of
 * a value, later switches winning, and unknown arguments being skipped.
 */
using System.Reflection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.WinForms;

/// <summary>
/// The Configurator's switch parsing (005 Program), run on its net48 build: Program holds only
/// strings and a HashSet, so the parser runs here without Windows Forms.
/// </summary>
public class ConfiguratorCommandLineTests
{
    private static readonly Type Program = Assembly
        .LoadFrom(Net48Build.Output("005_GalviniaTraceNetCloudConfigurato", "Galvinia.TraceNetCloud.Configurator.exe"))
        .GetType("Galvinia.TraceNetCloud.Configurator.Program", true)!;

    /// <summary>
    /// The parser writes static fields shared by the whole process; the lock keeps each reset, call
    /// and read from interleaving with another.
    /// </summary>
    private static readonly object Lock = new();

    private static (bool auto, string? id, string? pass) Parse(params string[] args)
    {
        lock (Lock)
        {
            // Reset first, since static fields keep whatever an earlier call set.
            Set("_auto", false);
            Set("_sqlAdminId", null);
            Set("_sqlAdminPass", null);
            Program.GetMethod("ReadCommandLineArguments", BindingFlags.NonPublic | BindingFlags.Static)!
                .Invoke(null, new object[] { args });
            return ((bool)Get("_auto")!, (string?)Get("_sqlAdminId"), (string?)Get("_sqlAdminPass"));
        }
    }

    private static void Set(string field, object? value) =>
        Program.GetField(field, BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, value);

    private static object? Get(string field) =>
        Program.GetField(field, BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);

    [Fact]
    public void Switches_WithAnyPrefixAndCase_AreRead()
    {
        Assert.Equal((true, "sa", "secret"), Parse("-SqlAdminId", "sa", "/sqladminpass", "secret", "--AutoConfig"));
    }

    [Fact]
    public void SwitchInPlaceOfAValue_ClearsTheValue_AndIsStillRead()
    {
        // -AutoConfig is taken as the next switch, not as the id, which stays null.
        Assert.Equal((true, null, null), Parse("-SqlAdminId", "-AutoConfig"));
    }

    [Fact]
    public void LaterSwitch_Wins_AndUnknownArgumentsAreSkipped()
    {
        // -Interactive after -AutoConfig sets auto back to false, while stray and -Unknown change
        // nothing.
        Assert.Equal((false, null, "p"), Parse("-AutoConfig", "stray", "-Unknown", "-SqlAdminPass", "p", "-Interactive"));
    }
}
