/*
 * Groups seven get-only collaborators so they can be passed as one object: identity generation,
 * external id generation, the network device, panel and Genesis panel repositories, the domain
 * event collector and a bridge validator. Compared with the controller dependency bundle, it adds
 * the bridge validator, network device repository and Genesis panel repository. It has no
 * controller repository and no circuit creation service.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Domain.Validation.Bridge;
using Galvinia.TraceNetCloud.Domain.Validation.Firmware;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
    /// <summary>
    /// Contains any required dependencies a PanelBase entity must have DI'd
    /// </summary>
    public interface IPanelBaseDependencies
    {
        IIdentityGenerationService IdentityGenerationService { get; }
        INetworkDeviceRepository NetworkDeviceRepository { get; }
        IPanelRepository PanelRepository { get; }
        IDomainEventCollector EventCollector { get; }
        IBridgeValidator BridgeValidator { get; }
        IExternalIdGeneratorService ExternalIdGeneratorService { get; }
        IGenesisPanelRepository GenesisPanelRepository { get; }
    }
}
