/*
 * Provides the shared creation path for panel services. A subclass supplies the concrete entity
 * through CreateNewPanel and reports its kind through PanelType. DoCreatePanel builds the entity,
 * runs the bridge check when the bridge is a known network device, inserts the panel and passes
 * its pending events to the collector. All four collaborators are read from one dependency bundle
 * at construction.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using System;
    using Galvinia.TraceNetCloud.Core.Domain.Events;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
    using Galvinia.TraceNetCloud.Domain.Repositories;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Domain.Validation.Bridge;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

    public abstract class CreatePanelBase
    {
        private readonly IBridgeValidator _bridgeValidator;
        private readonly IPanelRepository _panelRepository;
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly IDomainEventCollector _eventCollector;

        public abstract DeviceType PanelType { get; }

        protected abstract PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName);

        protected CreatePanelBase(IPanelBaseDependencies panelBaseDependencies)
        {
            _panelRepository = panelBaseDependencies.PanelRepository;
            _networkDeviceRepository = panelBaseDependencies.NetworkDeviceRepository;
            _eventCollector = panelBaseDependencies.EventCollector;
            _bridgeValidator = panelBaseDependencies.BridgeValidator;
        }

        protected PanelBase DoCreatePanel(Guid panelId, Guid bridgeId, string panelName)
        {
            var panel = CreateNewPanel(panelId, bridgeId, panelName);

            // Bridge validation is skipped when the network device repository does not find the
            // bridge id, and the panel is still inserted.
            if (_networkDeviceRepository.Exists(bridgeId))
            {
                _bridgeValidator.CanAddPanelToBridge(panel);
            }

            _panelRepository.Insert(panel);

            // Events are collected only after the insert, so if validation or insert throws, no
            // events from this panel reach the collector.
            _eventCollector.Collect(panel.GetPendingEvents(false));

            return panel;
        }
    }
}
