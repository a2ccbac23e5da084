namespace Galvinia.TraceNetCloud.Tests.WinForms;

/// <summary>
/// Finds the net48 build of a Windows Forms tool (built with the solution) beside this test's own
/// configuration, e.g. 021_.../bin/Debug/net48/X.exe.
/// </summary>
internal static class Net48Build
{
    public static string Output(string partFolder, string exeName)
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        var configuration = dir.Parent!.Name;
        while (dir is not null && !Directory.Exists(Path.Combine(dir.FullName, partFolder)))
        {
            dir = dir.Parent;
        }

        var exe = Path.Combine(dir?.FullName ?? "", partFolder, "bin", configuration, "net48", exeName);
        if (!File.Exists(exe))
        {
            throw new FileNotFoundException($"Build the net48 project first (dotnet build {partFolder})", exe);
        }

        return exe;
    }
}
