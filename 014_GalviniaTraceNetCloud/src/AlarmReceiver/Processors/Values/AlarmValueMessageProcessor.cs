/*
 * Decides where a site alarm "value" message goes, based on the context encoded in its external
 * ID. The context ID is read as hexadecimal and compared with the T2000 context. A match is
 * forwarded to the T2000 value processor, and any other context is handed to
 * InternalProcessMessage.
 */
namespace Galvinia.TraceNetCloud.AlarmReceiver.Processors.Values
{
    using Galvinia.Logging.Interface;
    using Galvinia.TraceNetCloud.AlarmReceiver.Definitions;
    using Galvinia.TraceNetCloud.Dalrevik;
    using Galvinia.TraceNetCloud.Dalrevik.Model;

    public class AlarmValueMessageProcessor : IAlarmValueMessageProcessor
    {
        private readonly ILogHelper _logHelper;
        private readonly IT2000AlarmValueMessageProcessor _t2000AlarmValueMessageProcessor;

        public AlarmValueMessageProcessor(ILogHelper logHelper, IT2000AlarmValueMessageProcessor t2000AlarmValueMessageProcessor)
        {
            _logHelper = logHelper;
            _t2000AlarmValueMessageProcessor = t2000AlarmValueMessageProcessor;

            _logHelper.LogTrace("AlarmValueMessageProcessor instantiated.");
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            _logHelper.LogTrace($"ProcessMessage method called with message: {message}");

            // The message's ExternalId is wrapped in an EmbryxId so that its context part can be
            // read.
            var embryxId = new EmbryxId(message.ExternalId);
            // Example: ContextId "12" parses with HexNumber to 18 and is then cast to Contexts for
            // the comparison. A non-hex ContextId makes int.Parse throw, and the exception
            // propagates to the caller.
            _logHelper.LogTrace($"Parsed EmbryxId with ContextId: {embryxId.ContextId}");

            // The context id is two hex digits (T2000 is "12").
            if ((EmbryxEnums.Contexts)int.Parse(embryxId.ContextId, System.Globalization.NumberStyles.HexNumber) == EmbryxEnums.Contexts.T2000)
            {
                _logHelper.LogTrace("Message context is T2000, forwarding to T2000AlarmValueMessageProcessor.");
                _t2000AlarmValueMessageProcessor.ProcessMessage(message);
                return;
            }

            _logHelper.LogTrace("Message context is not T2000, processing internally.");
            // Any context other than T2000 ends here.
            InternalProcessMessage(message);
        }

        internal void InternalProcessMessage(EmbryxMessage message)
        {
            _logHelper.LogTrace("InternalProcessMessage method called.");

            _logHelper.LogTrace("InternalProcessMessage completed.");
        }
    }
}
