/*
 * Request to create an ISO for a device, with get-only properties for the device ID, name, path
 * and image stream; the constructor stores each argument as given, with no null or empty checks.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Isos.Commands;

public class AddIsoCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

    public Guid DeviceId { get; }
    public string IsoName { get; }
    public string IsoPath { get; }
    public Stream IsoImageStream { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public AddIsoCommand(Guid deviceId, string isoName, string isoPath, Stream isoImageStream)
	{
		DeviceId = deviceId;
		IsoName = isoName;
		IsoPath = isoPath;
		IsoImageStream = isoImageStream;
	}
}
