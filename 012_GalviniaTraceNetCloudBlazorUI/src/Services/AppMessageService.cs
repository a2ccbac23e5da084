/*
 * Relays each AppMessage from the app message hub to one callback. The constructor registers with
 * the hub and Dispose unregisters; messages are dropped while OnAppMessageReceived is null.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.Services
{
    public class AppMessageService : IAppMessageService, IEventObserver<AppMessage>, IDisposable
    {
        private readonly AppMessageEventHub _appMessageEventHub;
        private readonly IGenesisServerSettingsProvider _settingsProvider;
        /// <summary>
        /// Setting this property replaces any earlier handler, so only one receiver gets messages
        /// at a time.
        /// </summary>
        public Action<AppMessage> OnAppMessageReceived { get; set; }

        public AppMessageService(AppMessageEventHub eventHub, IGenesisServerSettingsProvider settingsProvider)
        {
            _settingsProvider = settingsProvider;
            _appMessageEventHub = eventHub;
            _appMessageEventHub.RegisterObserver(this);
        }

        public void Update(AppMessage message)
        {
            OnAppMessageReceived?.Invoke(message);
        }

        public void Dispose() 
        {
            // Stops the hub from delivering further messages to this instance.
            _appMessageEventHub.UnregisterObserver(this);
        }
    }
}
