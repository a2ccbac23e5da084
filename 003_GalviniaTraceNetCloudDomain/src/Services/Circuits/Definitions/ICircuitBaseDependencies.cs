/*
 * Bundles eight collaborators behind one interface: the identity and external-id generators, the
 * process tag, panel, controller and circuit repositories, a domain event collector and the sensor
 * creation service. A consumer can therefore receive a single object instead of each dependency
 * separately.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface ICircuitBaseDependencies
{
    IIdentityGenerationService IdentityGenerationService { get; }
    IExternalIdGeneratorService ExternalIdGeneratorService { get; }
    IProcessTagRepository ProcessTagRepository { get; }
    IPanelRepository PanelRepository { get; }
    IControllerRepository ControllerRepository { get; }
    ICircuitRepository CircuitRepository { get; }
    /// <summary>
    /// This is the shared collector through which raised domain events are gathered.
    /// </summary>
    IDomainEventCollector EventCollector { get; }
    ICreateSensorService CreateSensorService { get; }
}
