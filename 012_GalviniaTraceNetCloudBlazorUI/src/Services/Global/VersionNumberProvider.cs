/*
 * Reads the executing assembly's version once at construction; the value is null when the assembly
 * name carries no version.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global;

public class VersionNumberProvider : IVersionNumberProvider
{
    public VersionNumberProvider()
    {
        VersionNumber = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version?.ToString();
    }

    public string? VersionNumber { get; }
}
