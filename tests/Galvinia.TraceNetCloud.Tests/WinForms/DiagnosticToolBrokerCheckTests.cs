using System.Diagnostics;
using System.Text.Json.Nodes;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.WinForms;

/// <summary>
/// The DiagnosticTool's broker check (021 TestControl.TestMQTT) on its net48 build. TestControl is
/// a Windows Forms control, so a small program built with mcs runs it under Mono and Xvfb, with the
/// settings files of the repository (localhost broker, guest) beside it. Needs mono-complete, xvfb
/// and the local RabbitMQ broker (scripts/start-broker.sh).
/// </summary>
public class DiagnosticToolBrokerCheckTests
{
    /// <summary>
    /// The error text is printed last, so a '|' inside it survives the four-way split.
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

    [Fact]
    public void BrokerCheck_PassesWithTheBrokerUp()
    {
        var (success, port, error) = RunCheck(5672);

        Assert.True(success, error);
        Assert.Equal("5672", port);
    }

    [Fact]
    public void BrokerCheck_FailsOnAWrongPort()
    {
        var (success, port, error) = RunCheck(5999);

        Assert.False(success);
        Assert.Equal("5999", port);
        Assert.False(string.IsNullOrEmpty(error));
    }

    private static (bool success, string port, string error) RunCheck(int port)
    {
        var exe = Net48Build.Output("021_GalviniaTraceNetCloudDiagnosticT", "Galvinia.TraceNetCloud.DiagnosticTool.exe");
        var bin = Path.GetDirectoryName(exe)!;
        var dir = Directory.CreateTempSubdirectory("diagcheck").FullName;
        try
        {
            File.WriteAllText(Path.Combine(dir, "Check.cs"), Check);
            // The System.ValueTuple.dll from the tool's output lets mcs compile the tuple fields.
            Run("mcs", dir, null, $"-r:\"{exe}\" -r:System.Windows.Forms -r:\"{Path.Combine(bin, "System.ValueTuple.dll")}\" Check.cs -out:Check.exe");
            File.Copy(exe + ".config", Path.Combine(dir, "Check.exe.config"));
            File.Copy(Path.Combine(bin, "config.json"), Path.Combine(dir, "config.json"));
            var appSettings = JsonNode.Parse(File.ReadAllText(Path.Combine(bin, "appsettings.json")))!;
            // Only the port differs from the repository settings, and it is written as a JSON
            // number.
            appSettings["MessageBrokerSettings"]!["Port"] = port;
            File.WriteAllText(Path.Combine(dir, "appsettings.json"), appSettings.ToJsonString());

            var output = Run("xvfb-run", dir, bin, "-a mono Check.exe");
            // Trim drops a trailing carriage return before the fields are parsed.
            var result = output.Split('\n').First(l => l.StartsWith("RESULT|")).Trim().Split('|', 4);
            return (bool.Parse(result[1]), result[2], result[3]);
        }
        finally
        {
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
        // MONO_PATH lets mono resolve the tool's dependencies from its output folder.
        if (monoPath is not null) start.Environment["MONO_PATH"] = monoPath;

        using var process = Process.Start(start)!;
        // Standard error drains in the background while standard output is read, so a full pipe
        // cannot stall the child.
        var stderr = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // A nonzero exit fails the test with both streams in the message.
        Assert.True(process.ExitCode == 0, $"{file} {arguments}: {output}{stderr.Result}");
        return output;
    }
}
