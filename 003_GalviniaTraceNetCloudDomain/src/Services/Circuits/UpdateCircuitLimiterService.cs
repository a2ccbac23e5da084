/*
 * Assigns a limiter, loaded as a controller, to a circuit. The circuit is fetched by id and the
 * call stops silently when it does not exist. The limiter is then fetched and given to the
 * circuit, after which the circuit is saved and its pending events are collected.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using IDomainEventCollector = Galvinia.TraceNetCloud.Core.Domain.Events.IDomainEventCollector;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits
{
    public class UpdateCircuitLimiterService : IUpdateCircuitLimiterService
    {
        private readonly IControllerRepository _controllerRepository;

        private readonly ICircuitRepository _circuitRepository;

        private readonly IDomainEventCollector _eventCollector;

        public UpdateCircuitLimiterService(IControllerRepository controllerRepository, ICircuitRepository circuitRepository,
                                           IDomainEventCollector eventCollector)
        {
            _controllerRepository = controllerRepository;

            _circuitRepository = circuitRepository;
            _eventCollector = eventCollector;
        }
        
        public void UpdateCircuitLimiter(Guid circuitId, Guid limiterId)
        {
            CircuitBase? circuit = _circuitRepository.GetById(circuitId, true);

            if (circuit == null)
            {
                return;
            }

            // The limiter is not checked for null: an unknown limiter id reaches SetLimiter as
            // null.
            ControllerBase? limiter = _controllerRepository.GetById(limiterId, true);

            circuit.SetLimiter(limiter);

            // The save and the event collection happen on every call that finds the circuit,
            // whether or not SetLimiter raised any events.
            _circuitRepository.Update(circuit);
            
            _eventCollector.Collect(circuit.GetPendingEvents());
        }
    }
}
