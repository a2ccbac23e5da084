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
        /// The parameterless constructor leaves NewController null, so ToControllerChangedMessage
        /// throws on such an instance.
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
        /// Records the given device type instead of the controller's own, but
        /// ToControllerChangedMessage still reports the controller's own type.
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
        /// Reads from NewController rather than the copied properties, so it needs the entity and
        /// ignores any type override.
        /// </summary>
        public object ToControllerChangedMessage()
        {
            return new
            {
                EventName = GetType().Name,
                ControllerId = NewController.ControllerId,
                ControllerType = NewController.ControllerType.ToString(),
                Name = NewController.Name
            };
        }
    }
}
