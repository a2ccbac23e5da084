/*
 * Routes configuration messages: only those whose Properties is exactly "status" reach the
 * config-status processor, and every other message is ignored without logging.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Processors.Config;

public class ConfigMessageProcessor : IConfigMessageProcessor
{
	private readonly ILogHelper _logHelper;
	private readonly IConfigStatusMessageProcessor  _configStatusMessageProcessor;
	
	public ConfigMessageProcessor(ILogHelper logHelper, 
			IConfigStatusMessageProcessor configStatusMessageProcessor)
	{
		_logHelper = logHelper;
		_configStatusMessageProcessor = configStatusMessageProcessor;
	}
	
	public void ProcessMessage(EmbryxMessage message)
	{
		// String equality here is ordinal and case-sensitive, so "Status" is dropped, and a null
		// Properties simply compares false.
		if (message.Properties == "status")
		{
			_configStatusMessageProcessor.ProcessMessage(message);
		}
	}
}
