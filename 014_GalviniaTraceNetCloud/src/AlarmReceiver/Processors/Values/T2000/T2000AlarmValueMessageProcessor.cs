/*
 * Handles alarm value messages whose context is T2000 by passing each one, unchanged, to the
 * config status message processor, with trace entries logged before and after.
 */
namespace Galvinia.TraceNetCloud.AlarmReceiver.Processors.Values.T2000
{
    using Galvinia.Logging.Interface;
    using Galvinia.TraceNetCloud.AlarmReceiver.Definitions;
    using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
    using Galvinia.TraceNetCloud.Dalrevik.Model;

    public class T2000AlarmValueMessageProcessor : IT2000AlarmValueMessageProcessor
    {
        private readonly ILogHelper _logHelper;
        private readonly IConfigStatusMessageProcessor _configStatusMessageProcessor;

        public T2000AlarmValueMessageProcessor(ILogHelper logHelper, IConfigStatusMessageProcessor configStatusMessageProcessor)
        {
            _logHelper = logHelper;
            _configStatusMessageProcessor = configStatusMessageProcessor;

            _logHelper.LogTrace("T2000AlarmValueMessageProcessor instantiated.");
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            _logHelper.LogTrace($"ProcessMessage method called with message: {message}");
            // Only the config status processor does the work here, and any exception it throws
            // propagates to the caller.
            _configStatusMessageProcessor.ProcessMessage(message);
            _logHelper.LogTrace("ProcessMessage completed.");
        }
    }
}
