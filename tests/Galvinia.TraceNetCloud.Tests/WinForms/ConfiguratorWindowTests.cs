/*
 * Compiles a small driver against the Configurator and runs it headless under Mono in a temporary
 * folder that holds copies of the build's two settings files. The test then compares those files
 * with the originals. The driver either starts the Configurator with -AutoConfig and closes it, or
 * edits one control, clicks Save and closes the window once saving ends. Every other window is
 * printed as a SHOWN line and closed. The tests check the printed lines, the error log and the
 * saved JSON.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.WinForms;

/// <summary>
/// The Configurator's start and Save (005 Program.Main, FrmMain) on its net48 build. A small program
/// built with mcs runs Program.Main under Mono and Xvfb in a folder holding the settings pair of the
/// repository, enters one value, clicks Save, and prints and closes each window the Configurator
/// opens. Needs mono-complete, xvfb and the local RabbitMQ broker; no SQL Server is reachable here.
/// </summary>
public class ConfiguratorWindowTests
{
    /// <summary>
    /// Each 500 ms tick first closes every dialog, printing its title and msgbox_text. With one
    /// argument, main closes on the first tick. With three, the first tick edits control args[1]
    /// inside section args[0], toggling a CheckBox or setting Text, and queues the Save click. Main
    /// then closes once Save is enabled again and no other form is open. A ComboBox also gets
    /// OnTextUpdate called directly, since setting Text in code does not raise it.
    /// </summary>
    private const string Drive = """
        using System;
        using System.Linq;
        using System.Reflection;
        using System.Windows.Forms;
        using Galvinia.TraceNetCloud.Configurator;

        class Drive
        {
            [STAThread]
            static void Main(string[] args)
            {
                var timer = new Timer { Interval = 500 };
                var saving = false;
                timer.Tick += (s, e) =>
                {
                    var main = Application.OpenForms.OfType<FrmMain>().First();
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != main).ToList())
                    {
                        var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                        Console.WriteLine("SHOWN|" + form.Text + "|" + text);
                        form.Close();
                    }
                    var save = main.Controls.Find("btnSave", true)[0];
                    if (args.Length == 1 || (saving && save.Enabled && Application.OpenForms.Count == 1)) main.Close();
                    else if (!saving)
                    {
                        saving = true;
                        var field = main.Controls.Find(args[0], true)[0].Controls.Find(args[1], true)[0];
                        if (field is CheckBox box) box.Checked = !box.Checked; else field.Text = args[2];
                        if (field is ComboBox) typeof(ComboBox).GetMethod("OnTextUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(field, new object[] { EventArgs.Empty });
                        main.BeginInvoke(new Action(((Button)save).PerformClick));
                    }
                };
                timer.Start();
                typeof(FrmMain).Assembly.GetType("Galvinia.TraceNetCloud.Configurator.Program")
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { args.Length == 1 ? args : new string[0] });
            }
        }
        """;

    private static readonly string Exe = Net48Build.Output("005_GalviniaTraceNetCloudConfigurato", "Galvinia.TraceNetCloud.Configurator.exe");

    [Fact]
    public void AutoConfig_ValidatesTheSections_AndSavesNothingPastAFailure()
    {
        var (_, appSettings, config, errorLog) = RunConfigurator("-AutoConfig");

        // The database section is validated first and fails without SQL Server.
        Assert.Contains("databaseInputControl: ", errorLog);
        // Both copies must equal the build's files: with the database section failing, nothing is
        // written.
        Assert.True(JsonNode.DeepEquals(Settings("appsettings.json"), appSettings));
        Assert.True(JsonNode.DeepEquals(Settings("config.json"), config));
    }

    /// <summary>
    /// Each row edits one control. Only the host name edit passes validation; every other row
    /// expects a not-saved message, matched in full for the port and TLS rows and only by its
    /// section prefix for the rest.
    /// </summary>
    [Theory]
    [InlineData("messagingInputControl", "txtHostName", "127.0.0.1", "Settings saved|")]
    [InlineData("messagingInputControl", "txtPort", "", "Settings not saved|Message Broker: The port must be a whole number.")]
    [InlineData("messagingInputControl", "tlsSwitch", "", "Settings not saved|Message Broker: Must specify a certification file")]
    [InlineData("messagingInputControl", "txtNewUserName", "nobody", "Settings not saved|Message Broker: ")]
    [InlineData("databaseInputControl", "txtOpcDatabase", "Other", "Settings not saved|Database: ")]
    [InlineData("databaseInputControl", "cboSqlInstances", @".\SQLEXPRESS", "Settings not saved|Database: ")]
    public void Edit_IsValidated_AndOnlyItsSectionIsSaved(string section, string field, string value, string shown)
    {
        var (output, appSettings, config, _) = RunConfigurator(section, field, value);

        Assert.Contains("SHOWN|" + shown, output);
        // HostName shows whether the broker section was written: the edited value when it was
        // saved, otherwise the localhost of the copied settings.
        Assert.Equal(shown == "Settings saved|" ? value : "localhost", (string?)appSettings["MessageBrokerSettings"]!["HostName"]);
        var original = Settings("appsettings.json");
        // With the broker section removed from both, the rest of appsettings must be unchanged, so
        // a save touches only its own section; config.json must match in every case.
        original.AsObject().Remove("MessageBrokerSettings");
        appSettings.AsObject().Remove("MessageBrokerSettings");
        Assert.True(JsonNode.DeepEquals(original, appSettings), appSettings.ToJsonString());
        Assert.True(JsonNode.DeepEquals(Settings("config.json"), config));
    }

    private static JsonNode Settings(string file) =>
        JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(Exe)!, file)))!;

    /// <summary>
    /// Builds and runs everything in a new temporary folder that is deleted afterwards, so the
    /// build's own settings files are only copied from.
    /// </summary>
    private static (string output, JsonNode appSettings, JsonNode config, string errorLog) RunConfigurator(params string[] args)
    {
        var bin = Path.GetDirectoryName(Exe)!;
        var dir = Directory.CreateTempSubdirectory("configurator").FullName;
        try
        {
            File.WriteAllText(Path.Combine(dir, "Drive.cs"), Drive);
            DiagnosticToolBrokerCheckTests.Run("mcs", dir, null, $"-r:\"{Exe}\" -r:System.Windows.Forms Drive.cs -out:Drive.exe");
            // Copied under the driver's name, because a .NET Framework process reads the
            // configuration file named after its entry executable.
            File.Copy(Exe + ".config", Path.Combine(dir, "Drive.exe.config"));
            File.Copy(Path.Combine(bin, "appsettings.json"), Path.Combine(dir, "appsettings.json"));
            File.Copy(Path.Combine(bin, "config.json"), Path.Combine(dir, "config.json"));

            // timeout ends the run after 120 seconds if a window never closes, and xvfb-run -a
            // picks a free display number; each argument is wrapped in quotes.
            var output = DiagnosticToolBrokerCheckTests.Run("timeout", dir, bin, "120 xvfb-run -a mono Drive.exe " + string.Join(" ", args.Select(a => $"\"{a}\"")));
            // Error.log is read if the run wrote one; otherwise errorLog is empty.
            var errorLog = Path.Combine(dir, "Error.log");
            return (output, JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "appsettings.json")))!,
                JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "config.json")))!, File.Exists(errorLog) ? File.ReadAllText(errorLog) : "");
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
