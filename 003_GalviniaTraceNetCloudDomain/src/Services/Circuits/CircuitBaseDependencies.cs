/*
 * Bundles the repositories and services that circuit creation needs into one object behind
 * ICircuitBaseDependencies. A subclass of CreateCircuitBase can then take a single constructor
 * argument instead of eight. CreateCircuitBase copies the services it uses from these properties
 * into private fields in its constructor.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class CircuitBaseDependencies:ICircuitBaseDependencies
{
    /// <summary>
    /// Each argument is stored as given, with no null checks. A null dependency only causes an
    /// error when a consumer first calls through it.
    /// </summary>
    public CircuitBaseDependencies(
        IIdentityGenerationService identityGenerationService,
        IExternalIdGeneratorService externalIdGeneratorService,
        IProcessTagRepository processTagRepository,
        IPanelRepository panelRepository,
        IControllerRepository controllerRepository,
        ICircuitRepository circuitRepository,
        ICreateSensorService createSensorService,
        IDomainEventCollector eventCollector)
    {
        IdentityGenerationService = identityGenerationService;
        ExternalIdGeneratorService = externalIdGeneratorService;
        ProcessTagRepository = processTagRepository;
        PanelRepository = panelRepository;
        ControllerRepository = controllerRepository;
        CircuitRepository = circuitRepository;
        CreateSensorService = createSensorService;
        EventCollector = eventCollector;
    }
    /// <summary>
    /// All properties are get-only and set once in the constructor, so the bundle cannot be changed
    /// after it is built.
    /// </summary>
    public IIdentityGenerationService IdentityGenerationService { get; }
    public IExternalIdGeneratorService ExternalIdGeneratorService { get; }
    public IProcessTagRepository ProcessTagRepository { get; }
    public IPanelRepository PanelRepository { get; }
    public IControllerRepository ControllerRepository { get; }
    public ICircuitRepository CircuitRepository { get; }
    public IDomainEventCollector EventCollector { get; }
    public ICreateSensorService CreateSensorService { get; }
}
