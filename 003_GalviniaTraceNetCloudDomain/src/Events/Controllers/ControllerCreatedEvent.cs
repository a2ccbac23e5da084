using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerCreatedEvent : DomainEventBase<ControllerCreatedEvent>, ICreateControllerChangedMessage
    {
        /// <summary>
        /// The parameterless constructor leaves NewController null; ToControllerChangedMessage
        /// reads the copied properties instead.
        /// </summary>
        public ControllerCreatedEvent()
        {
        }

        public ControllerCreatedEvent(ControllerBase newController)
        {
            NewController = newController;
            ControllerId = newController.ControllerId;
            ControllerType = newController.ControllerType.ToString();
            BonefishId = newController.BonefishId;
            ExternalId = newController.ExternalId;
            Name = newController.Name;
            PanelId = newController.PanelId;
        }

        /// <summary>
        /// Records the given device type instead of the controller's own, and
        /// ToControllerChangedMessage reports the recorded type.
        /// </summary>
        public ControllerCreatedEvent(ControllerBase newController, DeviceType controllerTypeOverride)
        {
            NewController = newController;
            ControllerId = newController.ControllerId;
            ControllerType = controllerTypeOverride.ToString();
            BonefishId = newController.BonefishId;
            ExternalId = newController.ExternalId;
            Name = newController.Name;
            PanelId = newController.PanelId;
        }

        /// <summary>
        /// Excluded from both JSON serializers; the copied scalar properties carry the controller
        /// data in serialized form.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ControllerBase NewController { get; }

        /// <summary>
        /// Subclasses override this to false to stop a child entry being added for their controller
        /// types.
        /// </summary>
        public virtual bool TriggerAddChild => true;
        public Guid ControllerId { get; set; }
        public string ControllerType { get; set; }
        public Guid BonefishId { get; set; }
        public string ExternalId { get; set; }
        public string Name { get; set; }
        public Guid? PanelId { get; set; }

        /// <summary>
        /// Reads from the copied properties rather than NewController, so it works without the entity and
        /// reports any type override.
        /// </summary>
        public object ToControllerChangedMessage()
        {
            return new
            {
                EventName = GetType().Name,
                ControllerId = ControllerId,
                ControllerType = ControllerType,
                Name = Name
            };
        }
    }
}
