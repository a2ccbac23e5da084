/*
 * Bundles seven collaborators into one IPanelBaseDependencies object, which the panel service base
 * classes take as their single constructor argument. Each constructor argument is stored unchanged
 * in a get-only property. In the code shown, CreatePanelBase reads the panel and network device
 * repositories, the event collector and the bridge validator. UpdatePanelSettingsBase and the
 * settings services read the panel repository and the event collector.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using Galvinia.TraceNetCloud.Core.Domain.Events;
    using Galvinia.TraceNetCloud.Core.Interface;
    using Galvinia.TraceNetCloud.Domain.Repositories;
    using Galvinia.TraceNetCloud.Domain.Services.Definitions;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Domain.Validation.Bridge;

    public class PanelBaseDependencies : IPanelBaseDependencies
    {
        public PanelBaseDependencies
        (
            IIdentityGenerationService identityGenerationService,
            IPanelRepository panelRepository,
            INetworkDeviceRepository networkDeviceRepository,
            IDomainEventCollector eventCollector,
            IBridgeValidator bridgeValidator,
            IExternalIdGeneratorService externalIdGeneratorService,
            IGenesisPanelRepository genesisPanelRepository
        )
        {
            IdentityGenerationService = identityGenerationService;
            PanelRepository = panelRepository;
            NetworkDeviceRepository = networkDeviceRepository;
            EventCollector = eventCollector;
            BridgeValidator = bridgeValidator;
            ExternalIdGeneratorService = externalIdGeneratorService;
            GenesisPanelRepository = genesisPanelRepository;
        }

        #region Implementation of IPanelBaseDependencies

        /// <summary>
        /// Each property is assigned once in the constructor and has no setter, so every service
        /// built from one instance shares the same collaborators.
        /// </summary>
        public IIdentityGenerationService IdentityGenerationService { get; }
        public IPanelRepository PanelRepository { get; }
        public INetworkDeviceRepository NetworkDeviceRepository { get; }
        public IDomainEventCollector EventCollector { get; }
        public IBridgeValidator BridgeValidator { get; }
        public IExternalIdGeneratorService ExternalIdGeneratorService { get; }
        public IGenesisPanelRepository GenesisPanelRepository { get; }

        #endregion
    }
}
