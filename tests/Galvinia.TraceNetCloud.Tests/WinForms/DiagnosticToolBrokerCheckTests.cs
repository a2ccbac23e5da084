/*
 * Runs the DiagnosticTool's broker and database checks as separate Mono processes. RunProgram
 * compiles a small C# program against the tool's build output into a temporary directory. It
 * copies the tool's config files there with the broker port rewritten, runs the program under
 * xvfb-run, and returns its standard output. Each test then picks out its RESULT or ROW lines and
 * checks the values the program printed.
 */
using System.Diagnostics;
using System.Text.Json.Nodes;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.WinForms;

/// <summary>
/// The DiagnosticTool's broker and database checks (021 TestControl.TestMQTT, ValidateDatabases) on
/// its net48 build. TestControl is a Windows Forms control, so a small program built with mcs runs it
/// under Mono and Xvfb, with the settings files of the repository (localhost broker, guest) beside it.
/// Needs mono-complete, xvfb and the local RabbitMQ broker (scripts/start-broker.sh).
/// </summary>
public class DiagnosticToolBrokerCheckTests
{
    /// <summary>
    /// Prints success, port and error in that order. The error goes last so that any '|' in its
    /// text stays inside the final field.
    /// </summary>
    private const string Check = """
        class Check
        {
            static void Main()
            {
                var r = new Galvinia.TraceNetCloud.DiagnosticTool.Controls.TestControl().TestMQTT().Result;
                System.Console.WriteLine("RESULT|" + r.Item1 + "|" + r.Item3 + "|" + r.Item2);
            }
        }
        """;

    /// <summary>
    /// ValidateDatabases with a tester that reports the (decrypted) connection string it was given,
    /// one ROW line per connection string: the row's string, then the tested one.
    /// </summary>
    private const string DatabaseCheck = """
        using Galvinia.TraceNetCloud.Core.Extensions;

        class Echo : Galvinia.TraceNetCloud.Core.Database.IConnectionStringTester
        {
            public bool TryTestConnectionString(out string errorMessage, string connectionString = null)
            {
                errorMessage = connectionString == null ? "(none)" : connectionString.Decrypt();
                return false;
            }
        }

        class Check : Galvinia.TraceNetCloud.DiagnosticTool.Controls.TestControl
        {
            static void Main()
            {
                var check = new Check { _connectionStringValidator = new Echo() };
                // Off the control's thread: its WinForms context would wait for this one.
                foreach (var row in System.Threading.Tasks.Task.Run(() => check.ValidateDatabases()).Result)
                    System.Console.WriteLine("ROW|" + row.Item1 + "|" + row.Item2);
            }
        }
        """;

    [Fact]
    public void BrokerCheck_PassesWithTheBrokerUp()
    {
        // 5672 is the port the local broker listens on.
        var (success, port, error) = RunCheck(5672);

        Assert.True(success, error);
        Assert.Equal("5672", port);
    }

    [Fact]
    public void BrokerCheck_FailsOnAWrongPort()
    {
        // Nothing is expected on 5999, so the check must fail with a non-empty error.
        var (success, port, error) = RunCheck(5999);

        Assert.False(success);
        Assert.Equal("5999", port);
        Assert.False(string.IsNullOrEmpty(error));
    }

    [Fact]
    public void DatabaseCheck_TestsEachConnectionStringOfItsRow()
    {
        var rows = RunProgram(DatabaseCheck, 5672).Split('\n').Where(l => l.StartsWith("ROW|")).Select(l => l.Trim().Split('|')).ToList();

        // Expects three rows. In each row, the connection string must equal the one the tester
        // received, so every row is tested with its own string.
        Assert.Equal(3, rows.Count);
        Assert.All(rows, row => Assert.Equal(row[1], row[2]));
    }

    private static (bool success, string port, string error) RunCheck(int port)
    {
        // Lines other than the first RESULT line are ignored. Splitting into at most four parts
        // keeps the error text whole.
        var result = RunProgram(Check, port).Split('\n').First(l => l.StartsWith("RESULT|")).Trim().Split('|', 4);
        return (bool.Parse(result[1]), result[2], result[3]);
    }

    private static string RunProgram(string check, int port)
    {
        // Locates the built DiagnosticTool executable; its directory supplies the libraries and
        // config files used below.
        var exe = Net48Build.Output("021_GalviniaTraceNetCloudDiagnosticT", "Galvinia.TraceNetCloud.DiagnosticTool.exe");
        var bin = Path.GetDirectoryName(exe)!;
        var dir = Directory.CreateTempSubdirectory("diagcheck").FullName;
        try
        {
            File.WriteAllText(Path.Combine(dir, "Check.cs"), check);
            // Compiles the check program against the tool's executable, its Core library, Windows
            // Forms and System.ValueTuple.
            Run("mcs", dir, null, $"-r:\"{exe}\" -r:\"{Path.Combine(bin, "Galvinia.TraceNetCloud.Core.dll")}\" -r:System.Windows.Forms -r:\"{Path.Combine(bin, "System.ValueTuple.dll")}\" Check.cs -out:Check.exe");
            // The tool's config is copied under the new program's name so that the runtime loads
            // it for Check.exe.
            File.Copy(exe + ".config", Path.Combine(dir, "Check.exe.config"));
            File.Copy(Path.Combine(bin, "config.json"), Path.Combine(dir, "config.json"));
            var appSettings = JsonNode.Parse(File.ReadAllText(Path.Combine(bin, "appsettings.json")))!;
            // Only the broker port changes; every other setting is copied as it is.
            appSettings["MessageBrokerSettings"]!["Port"] = port;
            File.WriteAllText(Path.Combine(dir, "appsettings.json"), appSettings.ToJsonString());

            // -a lets xvfb-run choose a free display. MONO_PATH points at the build output so that
            // Mono can load the tool's libraries, which are not copied.
            return Run("xvfb-run", dir, bin, "-a mono Check.exe");
        }
        finally
        {
            // The temporary directory is removed even when compiling or running fails.
            Directory.Delete(dir, true);
        }
    }

    internal static string Run(string file, string workingDirectory, string? monoPath, string arguments)
    {
        var start = new ProcessStartInfo(file, arguments)
        {
            WorkingDirectory = workingDirectory,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        // Only runs under Mono set MONO_PATH; the compile step passes null.
        if (monoPath is not null) start.Environment["MONO_PATH"] = monoPath;

        using var process = Process.Start(start)!;
        // Reads stderr in the background while stdout is read to the end, so a full pipe on either
        // stream cannot stall the child.
        var stderr = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // A non-zero exit fails the test with the command and both outputs in the message.
        Assert.True(process.ExitCode == 0, $"{file} {arguments}: {output}{stderr.Result}");
        return output;
    }
}
