/*
 * Immutable carrier for a firmware version and file name, both set once in the constructor and
 * read by ApplyFirmwareCommandHandler.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;

public class ApplyFirmwareCommand : ICommand
{
    public ApplyFirmwareCommand(string version, string fileName)
    {
        Version = version;
        FileName = fileName;
    }

    public string Version { get; }

    public string FileName { get; }
}
