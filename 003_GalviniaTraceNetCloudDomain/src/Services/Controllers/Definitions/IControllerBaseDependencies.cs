/*
 * Bundles six get-only collaborators so they can be handed over as a single dependency: identity
 * generation, external id generation, the panel and controller repositories, circuit creation and
 * the domain event collector.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface IControllerBaseDependencies
	{
		IIdentityGenerationService IdentityGenerationService { get; }
		IExternalIdGeneratorService ExternalIdGeneratorService { get; }
		IPanelRepository PanelRepository { get; }
		IControllerRepository ControllerRepository { get; }
		ICreateCircuitService CreateCircuitService { get; }
		IDomainEventCollector EventCollector { get; }
    }
}
