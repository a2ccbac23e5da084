/*
 * Keeps a list of device communication observers and forwards two kinds of device notification to
 * each registered observer in registration order: availability changes and card update
 * completions. Registering the same observer twice adds it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class EventHub
    {
        private readonly List<IDeviceCommunicationStatusObserver> _deviceCommObservers = new List<IDeviceCommunicationStatusObserver>();

        public void RegisterDeviceCommObserver(IDeviceCommunicationStatusObserver observer)
        {
            if (!_deviceCommObservers.Contains(observer))
            {
                _deviceCommObservers.Add(observer);
            }
        }

        public void UnregisterDeviceCommObserver(IDeviceCommunicationStatusObserver observer)
        {
            _deviceCommObservers.Remove(observer);
        }

        public void ProcessCommStatusChange(Guid deviceId, bool isAvailable)
        {
            // Iterating over a copy lets an observer unregister itself, or another observer,
            // during its callback without breaking the enumeration.
            foreach (var observer in _deviceCommObservers.ToList())
            {
                // Registration does not reject null, so a null entry can be in the list and is
                // skipped here.
                observer?.ProcessCommStatusChange(deviceId, isAvailable);
            }
        }

        public void ProcessT2000CardUpdateComplete(Guid deviceId, bool success)
        {
            foreach (var observer in _deviceCommObservers.ToList())
            {
                observer?.ProcessT2000CardUpdateComplete(deviceId, success);
            }
        }
    }
}
