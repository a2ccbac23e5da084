/*
 * Deletes a panel by id and announces the deletion. The panel is loaded before the repository
 * delete so its type and network device id are still available afterwards. A steam panel also has
 * its network device deleted, and a deleted-panel event is collected last. NGC40 panels get their
 * own event subtype, and every other panel gets the base event.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using System;
    using Galvinia.TraceNetCloud.Core.Domain.Events;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
    using Galvinia.TraceNetCloud.Domain.Events.Panels;
    using Galvinia.TraceNetCloud.Domain.Repositories;
    using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

    public class DeletePanelService : IDeletePanelService
    {
        private readonly IPanelRepository _panelRepository;
        private readonly IDeleteNetworkDeviceService _deleteNetworkDeviceService;
        private readonly IDomainEventCollector _domainEventCollector;

        public DeletePanelService
        (
            IPanelRepository panelRepository,
            IDeleteNetworkDeviceService deleteNetworkDeviceService,
            IDomainEventCollector domainEventCollector
        )
        {
            _panelRepository = panelRepository;
            _deleteNetworkDeviceService = deleteNetworkDeviceService;
            _domainEventCollector = domainEventCollector;
        }

        public void DeletePanel(Guid panelId)
        {
            var panel = _panelRepository.GetById(panelId);

            // A missing panel, or a delete that returns false, ends the call with no event and no
            // network device removal.
            if (panel is null || !_panelRepository.Delete(panelId))
            {
                return;
            }

            if (panel.PanelType == DeviceType.SteamPanel)
            {
                // The extra delete runs only for a steam panel with a non-null network device id;
                // a steam panel with no id is removed without it.
                if (panel.NetworkDeviceId is { } networkDeviceId)
                {
                    _deleteNetworkDeviceService.DeleteNetworkDevice(networkDeviceId);
                }
            }

            _domainEventCollector.Collect(CreatePanelDeletedEvent(panel));
        }

        /// <summary>
        /// The NGC40 arm must stay above the discard arm because the switch takes the first
        /// matching pattern.
        /// </summary>
        private static PanelDeletedEvent CreatePanelDeletedEvent(PanelBase deletedPanel)
            => deletedPanel switch
            {
                NGC40Panel ngc40Panel => new NGC40PanelDeletedEvent(ngc40Panel),
                _ => new PanelDeletedEvent(deletedPanel)
            };
    }
}
