/*
 * Restarts IIS by running iisreset.exe from a fixed System32 path and blocking until it exits;
 * when that file is absent, the call returns without doing anything.
 */
using System.Diagnostics;
using System.IO;
using Galvinia.TraceNetCloud.Configurator.Interfaces;

namespace Galvinia.TraceNetCloud.Configurator.Services;

public class IisManager : IIisManager
{
    private const string IisResetFilePath = @"C:\Windows\System32\iisreset.exe";

    public void RestartIis()
    {
        if (!File.Exists(IisResetFilePath))
        {
            return;
        }
        
        var process = new Process
        {
            StartInfo =
            {
                FileName = IisResetFilePath,
                RedirectStandardOutput = true,
                UseShellExecute = false
            }
        };
        process.Start();
        process.WaitForExit();
    }
}
