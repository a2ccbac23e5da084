/*
 * Throttles removeChild messages so they are published one at a time. Handle accepts matching
 * messages, reads the child's ID from the JSON payload and queues it; an enqueue releases a
 * message immediately when none is in flight. After each release a one-shot timer starts, and the
 * next message goes out when that timer elapses or, earlier, when DeviceRegistrationChanged
 * reports the in-flight ID as Registered. All state changes happen under one lock, with
 * _currentExternalId holding the in-flight ID, or null once the queue has drained.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Timers;
using Timer = System.Timers.Timer;
using Newtonsoft.Json.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Command.Productions;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.Collectors
{
    public class RemoveChildMessageHandler : IRemoveChildMessageHandler
    {
        #region Private Fields

        private readonly ILogHelper _logHelper;
        private readonly IEmbryxMessageSubmitter _embryxMessageSubmitter;
        private readonly ObservableConcurrentQueue<KeyValuePair<string, EmbryxMessage>> _pendingMessages = new ObservableConcurrentQueue<KeyValuePair<string, EmbryxMessage>>();
        private readonly object _lock = new object();
        /// <summary>
        /// ID of the last released message; null means nothing is in flight and the next enqueue
        /// should release at once.
        /// </summary>
        private string _currentExternalId;

        private readonly Timer _intervalTimer;

        #endregion

        #region Ctor

        public RemoveChildMessageHandler(ILogHelper logHelper, IGenesisServerSettingsProvider genesisServerSettingsProvider, IEmbryxMessageSubmitter embryxMessageSubmitter)
        {
            _logHelper = logHelper;
            _embryxMessageSubmitter = embryxMessageSubmitter;

            var configSettings = genesisServerSettingsProvider.GetConfigSettings();
            
            // Seconds from configuration, with 0 treated as 1; for example, 5 gives 5000 ms and an
            // unset value gives 1000 ms.
            var intervalMilliseconds = (configSettings.BlazorUISettings.Timers.RemoveChildMessageIntervalSeconds != default ? configSettings.BlazorUISettings.Timers.RemoveChildMessageIntervalSeconds : 1) * 1000;
            // AutoReset false makes the timer one-shot, so it fires once per release and is
            // restarted only by ReleaseNextRemoveChildMessage.
            _intervalTimer = new Timer
            {
                AutoReset = false, 
                Enabled = true, 
                Interval = intervalMilliseconds
            };
            _intervalTimer.Elapsed += TimerIntervalElapsed;
            // Setting Enabled in the initializer starts the timer, so it is stopped here and stays
            // idle until the first message is released.
            _intervalTimer.Stop();

            _pendingMessages.ContentChanged += PendingMessagesOnContentChanged;
        }

        #endregion

        #region Public Methods

        public bool Handle(EmbryxMessage message)
        {
            // Monitor locks are reentrant, so if Enqueue raises ContentChanged on this thread, the
            // handler can take _lock again without deadlocking.
            lock (_lock)
            {
                if (message == null || message.Properties != "removeChild")
                {
                    return false;
                }

                try
                {
                    // A payload that isn't JSON or lacks data.ID throws and is logged; the message
                    // is then neither queued nor claimed.
                    dynamic parsedText = JObject.Parse(message.Payload);
                    var externalId = parsedText.data.ID.ToString();
                    _pendingMessages.Enqueue(new KeyValuePair<string, EmbryxMessage>(externalId, message));
                    return true;
                }
                catch (Exception exception)
                {
                    _logHelper.LogException("Error occurred while trying to collect an Add Child message", exception);
                }

                return false;
            }
        }

        public void DeviceRegistrationChanged(Guid deviceId, string externalId, DeviceRegistrationStatus newStatus)
        {
            lock (_lock)
            {
                // Only a registration of the in-flight ID releases the next message early; other
                // IDs and other statuses are ignored, and the timer keeps running.
                if (_currentExternalId == externalId && newStatus == DeviceRegistrationStatus.Registered)
                {
                    ReleaseNextRemoveChildMessage();
                }
            }
        }

        #endregion

        #region Private Methods

        private void PendingMessagesOnContentChanged(object sender, NotifyConcurrentQueueChangedEventArgs<KeyValuePair<string, EmbryxMessage>> args)
        {
            lock (_lock)
            {
                // When a message is already in flight, the new one waits for the registration
                // event or the timer.
                if (args.Action == NotifyConcurrentQueueChangedAction.Enqueue && _currentExternalId == null)
                {
                    ReleaseNextRemoveChildMessage();
                }
            }
        }

        private void TimerIntervalElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_lock)
            {
                // Timeout path: the in-flight ID did not report Registered within the interval, so
                // the next message goes out anyway.
                ReleaseNextRemoveChildMessage();
            }
        }

        private void ReleaseNextRemoveChildMessage()
        {
            var releasedMessage = default(KeyValuePair<string, EmbryxMessage>);
            lock (_lock)
            {
                // Stopping first cancels the countdown for the previous message, so each released
                // message gets a full interval.
                _intervalTimer.Stop();
                if (!_pendingMessages.TryDequeue(out releasedMessage))
                {
                    // An empty queue ends the sequence; clearing the ID lets the next Handle
                    // release immediately.
                    _currentExternalId = null;
                    return;
                }
                _currentExternalId = releasedMessage.Key;                
                // The publish result is discarded; the timer still starts, so after a failed
                // publish the next message follows one interval later.
                _embryxMessageSubmitter.TryPublishTransientMessage(releasedMessage.Value, out _);
                _intervalTimer.Start();
            }
        }

        #endregion
    }
}
