namespace Galvinia.TraceNetCloud.AlarmReceiver.Processors
{
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
    using Galvinia.TraceNetCloud.Dalrevik.Model;

    public partial class EmbryxMessageProcessor
    {
        /// <summary>
        /// Gateway messages carry the requested action in the topic suffix ("clear" or "ack"); any
        /// other message carries the state in its value, parsed ignoring case. This gives the same
        /// state the alarm state cache stores for the message.
        /// </summary>
        private bool TryGetAlarmState(EmbryxMessage message, out EmbryxAlarmState alarmState)
        {
            if (_gatewayIdProvider.GetGatewayIds().Contains(message.RoutingToken))
            {
                switch (message.Suffix)
                {
                    case "clear":
                        alarmState = EmbryxAlarmState.Normal;
                        return true;
                    case "ack":
                        alarmState = EmbryxAlarmState.Acknowledged;
                        return true;
                    default:
                        alarmState = default;
                        return false;
                }
            }

            return Enum.TryParse(message.Value?.ToString(), true, out alarmState);
        }
    }
}
