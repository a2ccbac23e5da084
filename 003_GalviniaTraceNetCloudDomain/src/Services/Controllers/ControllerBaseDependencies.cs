/*
 * Groups eight collaborators into one object, each exposed as a get-only property. A consumer can
 * then take a single constructor argument instead of eight. The collaborators cover identity and
 * external-id generation, the panel and controller repositories, circuit creation, event
 * collection, panel validation and controller-setting validation.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Domain.Validation.Panels;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

/// <summary>
/// Each property is set once from the matching primary-constructor parameter and cannot be
/// reassigned. The constructor does not check for null, so a null argument stays null in its
/// property until a consumer reads it.
/// </summary>
public class ControllerBaseDependencies(IIdentityGenerationService identityGenerationService,
        IExternalIdGeneratorService externalIdGeneratorService, IPanelRepository panelRepository,
        IControllerRepository controllerRepository, ICreateCircuitService createCircuitService,
        IDomainEventCollector eventCollector, IPanelValidator panelValidator,
        IControllerSettingValidationService controllerSettingValidator) : IControllerBaseDependencies
{
    public IIdentityGenerationService IdentityGenerationService { get; } = identityGenerationService;
    public IExternalIdGeneratorService ExternalIdGeneratorService { get; } = externalIdGeneratorService;
    public IPanelRepository PanelRepository { get; } = panelRepository;
    public IControllerRepository ControllerRepository { get; } = controllerRepository;
    public ICreateCircuitService CreateCircuitService { get; } = createCircuitService;
    public IDomainEventCollector EventCollector { get; } = eventCollector;
    public IPanelValidator PanelValidator { get; } = panelValidator;
    public IControllerSettingValidationService ControllerSettingValidator { get; } = controllerSettingValidator;
}
