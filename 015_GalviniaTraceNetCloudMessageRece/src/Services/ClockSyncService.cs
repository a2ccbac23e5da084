/*
 * Publishes the current UTC time as a clockSync transient message, once at construction and then
 * every five minutes from a timer. The payload is JSON of an Embryx payload whose value is the UTC
 * time to the millisecond. The publish result is discarded, so a failed send is not reported here.
 */
using System;
using System.Timers;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.MessageReceiver.Services.Definitions;
using Galvinia.Util.Interfaces;
using System.Text;
using Timer = System.Timers.Timer;

namespace Galvinia.TraceNetCloud.MessageReceiver.Services
{
    public class ClockSyncService : IClockSyncService
    {
        private readonly IEmbryxMessageSubmitter _embryxMessageSubmitter;
        
        /// <summary>
        /// The timer is static, so it and its interval are shared by every instance of the service.
        /// </summary>
        private static readonly Timer _clockSyncTimer = new Timer();
        private readonly double _clockSyncInterval = 300000; // 5 Minutes
        
        public ClockSyncService(IEmbryxMessageSubmitter embryxMessageSubmitter)
        {
            _embryxMessageSubmitter = embryxMessageSubmitter;

            SendTimestamp();

            _clockSyncTimer.Interval = _clockSyncInterval;
            _clockSyncTimer.AutoReset = true;
            _clockSyncTimer.Enabled = true;
            _clockSyncTimer.Elapsed += (o, e) => SendTimestamp();
        }

        private void SendTimestamp()
        {
            var embryxPayloadData = new EmbryxPayloadData();
            embryxPayloadData.Value = DateTimeOffset.UtcNow.ToString("yyyy-MM-dd_HH:mm:ss.fff");
            var embryxPayload = new EmbryxPayload(embryxPayloadData);
            var json = JsonConvert.SerializeObject(embryxPayload);

            _embryxMessageSubmitter.TryPublishTransientData("clockSync", Encoding.UTF8.GetBytes(json), out _);
        }
    }
}
