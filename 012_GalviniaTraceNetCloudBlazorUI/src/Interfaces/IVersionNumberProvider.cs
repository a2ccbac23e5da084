/*
 * Provides the version number as a read-only string.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IVersionNumberProvider
{
    string VersionNumber { get; }
}
