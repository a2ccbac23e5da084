/*
 * Decides whether controller created or deleted events are needed when a circuit's address change
 * moves it to a different parent external id. It reads the circuit's pending
 * CircuitAddressChangedEvent and compares the old and new parent ids. It then checks those parent
 * ids against the other circuits of the panel loaded from the repository. Controller events carry
 * a copy of the circuit's controller with the parent id as its external id, built by Clone for
 * NV910 and NV920 only. The circuit's own pending events are collected on every path that does not
 * throw.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using System;
    using System.Linq;
    using Galvinia.TraceNetCloud.Core.Domain.Events;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
    using Galvinia.TraceNetCloud.Domain.Events.Circuits;
    using Galvinia.TraceNetCloud.Domain.Events.Controllers;
    using Galvinia.TraceNetCloud.Domain.Repositories;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Dalrevik.Extensions;

    public class ReconcilePanelControllersService : IReconcilePanelControllersService
    {
        private readonly IPanelRepository _panelRepository;
        private readonly IControllerRepository _controllerRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public ReconcilePanelControllersService
        (
            IPanelRepository panelRepository,
            IControllerRepository controllerRepository,
            IDomainEventCollector domainEventCollector
        )
        {
            _panelRepository = panelRepository;
            _controllerRepository = controllerRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void ReconcileControllers(Guid panelId, CircuitBase circuit)
        {
            // SingleOrDefault throws InvalidOperationException if the circuit holds more than one
            // pending address-changed event.
            var addressChangedEvent = circuit
                .GetPendingEvents().OfType<CircuitAddressChangedEvent>().SingleOrDefault();

            if (addressChangedEvent == null)
            {
                _domainEventCollector.CollectDomainEvents(circuit);
                return;
            }

            // The old parent id is read from the event, and the new one is derived from the new
            // external id.
            var oldParentExternalId = addressChangedEvent.RegisteredParentExternalId;
            var newParentExternalId = addressChangedEvent.NewExternalId.GetParentExternalId();

            // The comparison ignores case, so parent ids that differ only in letter case count as
            // unchanged and raise no controller events.
            if (oldParentExternalId.Equals(newParentExternalId, StringComparison.InvariantCultureIgnoreCase))
            {
                _domainEventCollector.CollectDomainEvents(circuit);
                return;
            }

            var panel = _panelRepository.GetById(panelId);
            // Single throws unless exactly one controller on the panel has the circuit's
            // controller id.
            var controller = panel.Controllers.Single(o => o.ControllerId == circuit.ControllerId);
            // The set excludes the circuit being reconciled, so it holds only the parent ids still
            // used by the panel's other circuits.
            var circuitPanelParentIds = panel.Circuits
                .Where(cir => cir.CircuitId != circuit.CircuitId).Select(c => c.ExternalId.GetParentExternalId()).ToHashSet();

            // Example: the other circuits use parents A and B, and this circuit moves from A to C.
            // C gets a created event, and A gets no deleted event because another circuit still
            // uses it.
            if (!circuitPanelParentIds.Contains(newParentExternalId))
                _domainEventCollector.Collect(new ControllerCreatedEvent(this.Clone(controller, newParentExternalId)));

            // The circuit's events are collected between the created and deleted controller
            // events, and the collector receives them in that order.
            _domainEventCollector.CollectDomainEvents(circuit);

            // A deleted event follows only when this circuit was the last one under its old
            // parent.
            if (!circuitPanelParentIds.Contains(addressChangedEvent.RegisteredParentExternalId))
                _domainEventCollector.Collect(new ControllerDeletedEvent(this.Clone(controller, oldParentExternalId)));
        }

        /// <summary>
        /// Builds a controller of the same concrete type with the same id, panel, BonefishId and
        /// name, but with the given external id. Any other controller type throws
        /// NotImplementedException.
        /// </summary>
        private ControllerBase Clone(ControllerBase baseController, string newExternalId)
        {
            ControllerBase clonedController = baseController switch
            {
                NV910 => NV910.CreateNew(baseController.ControllerId, newExternalId, baseController.PanelId,
                    baseController.BonefishId, baseController.Name),
                NV920 => NV920.CreateNew(baseController.ControllerId, newExternalId, baseController.PanelId,
                    baseController.BonefishId, baseController.Name),
                _ => throw new NotImplementedException("Clone not implemented for Controller type " +
                    baseController.GetType().Name)
            };

            return clonedController;
        }
    }
}
