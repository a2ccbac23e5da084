/*
 * Announces a controller deletion with a flat set of settable fields. The event can be built from
 * the entity, from looked-up values, or through the parameterless constructor with properties set
 * afterwards. The controller type is kept as the DeviceType member's name string.
 * ToControllerChangedMessage turns these fields into an anonymous object. TriggerRemoveChild is
 * true here and false in subclasses that override it.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerDeletedEvent : DomainEventBase<ControllerDeletedEvent>, ICreateControllerChangedMessage
    {
        public ControllerDeletedEvent()
        {
        }

        /// <summary>
        /// Copies the fields out of the entity at once; no reference to the entity is kept.
        /// </summary>
        public ControllerDeletedEvent(ControllerBase deletedController)
        {
            ControllerId = deletedController.ControllerId;
            ControllerType = deletedController.ControllerType.ToString();
            ControllerName = deletedController.Name;
            ControllerExternalId = deletedController.ExternalId;
        }

        /// <summary>
        /// Constructor for when the controller GUID is persisted and available from a lookup.
        /// </summary>
        public ControllerDeletedEvent(Guid controllerId, DeviceType controllerType, string controllerName,
            string controllerExternalId)
        {
            ControllerId = controllerId;
            ControllerType = controllerType.ToString();
            ControllerName = controllerName;
            ControllerExternalId = controllerExternalId;
        }

        public virtual bool TriggerRemoveChild => true;
        public Guid ControllerId { get; set; }
        public string ControllerType { get; set; }
        public string ControllerName { get; set; }
        public string ControllerExternalId { get; set; }

        /// <summary>
        /// EventName comes from GetType(), so a subclass such as HtcControllerDeletedEvent reports
        /// its own class name. Name is taken from ControllerName.
        /// </summary>
        public object ToControllerChangedMessage()
        {
            return new
            {
                EventName = GetType().Name,
                ControllerId = ControllerId,
                ControllerType = ControllerType,
                Name = ControllerName
            };
        }
    }
}
