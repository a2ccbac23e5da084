/*
 * Sends a device's sync configuration stream to its command handler, running the synchronous
 * handler on the thread pool.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;

namespace Galvinia.TraceNetCloud.BlazorUI.Services;

public class TraceNetSyncUploadService : ITraceNetSyncUploadService
{
	private readonly ICommandHandlerInvoker<TraceNetSyncConfigCommand> _traceNetSyncConfigCommandHandler;

	public TraceNetSyncUploadService(ICommandHandlerInvoker<TraceNetSyncConfigCommand> traceNetSyncConfigCommandHandler)
	{
		_traceNetSyncConfigCommandHandler = traceNetSyncConfigCommandHandler;
	}
	
	public async Task UploadTraceNetSyncFileAsync(Guid deviceId, string fileName, MemoryStream memoryStream)
	{
		// Only the device id and the stream go into the command; the stream is handed over as it
		// is, with its current position.
		var command = new TraceNetSyncConfigCommand(deviceId, memoryStream);
		await System.Threading.Tasks.Task.Run(() =>
		{
			_traceNetSyncConfigCommandHandler.Handle(command);
		});
	}
}
