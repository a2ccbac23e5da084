/*
 * Posts a T2000 card-removed info to v1/event/t2000cardremoved, sending the external id and the
 * message Value converted to a string as the payload.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Processors.Info.Devices;

internal class T2000CardRemovedMessageProcessor : IT2000CardRemovedMessageProcessor
{
	private readonly ILogHelper _logHelper;
	private readonly string _restUrl;

	public T2000CardRemovedMessageProcessor(
		ILogHelper logHelper,
		IGenesisServerSettingsProvider genesisServerSettingsProvider)
	{
		_logHelper = logHelper;
		// Settings are read only here, so a changed REST URL takes effect only for processors
		// built afterwards.
		_restUrl = genesisServerSettingsProvider.GetAppSettings().RestUrl;
	}

	public void ProcessMessage(EmbryxMessage message)
	{
		var cardMessage = new { message.ExternalId, Payload = message.Value.ToString() };
		
		// The send runs on the thread pool without being awaited, so message handling continues
		// while the request is in flight, and its outcome is not seen by the caller.
		Task.Run(async () =>
		{
			await RestUtility.SendRestMessageAsync(
				_restUrl,
				_logHelper,
				"v1/event/t2000cardremoved",
				cardMessage);
		});
	}
}
