/*
 * Applies a batch of controller settings to one controller, saves it and collects its pending
 * domain events. It then passes the same batch to a subclass hook. Subclasses call
 * DoAddControllerSettings and supply AddPanelSettings, which runs only after the update and the
 * event collection.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers
{
    public abstract class AddControllerSettingsBase
    {
        private readonly IControllerRepository _controllerRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        protected AddControllerSettingsBase(IControllerRepository controllerRepository, IDomainEventCollector domainEventCollector)
        {
            _controllerRepository = controllerRepository;
            _domainEventCollector = domainEventCollector;
        }

        /// <summary>
        /// Each dictionary key pairs a setting with a product instance id, so one setting can be
        /// set for several instances, but each pair only once. An empty dictionary still updates
        /// the controller and collects its events.
        /// </summary>
        protected void DoAddControllerSettings(ControllerBase controller, IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ProductInstanceId), UnitValue> settings)
        {
            foreach (var ((setting, productInstanceId), unitValue) in settings)
            {
                controller.AddSetting(setting, unitValue.Value, unitValue.Unit, productInstanceId);
            }

            _controllerRepository.Update(controller);
            _domainEventCollector.Collect(controller.GetPendingEvents());
            AddPanelSettings(controller, settings);
        }


        protected abstract void AddPanelSettings(ControllerBase controller,
            IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ProductInstanceId), UnitValue> settings);
    }
}
