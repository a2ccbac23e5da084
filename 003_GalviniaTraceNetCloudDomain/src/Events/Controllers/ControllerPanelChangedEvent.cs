/*
 * Records a change to a controller's panel assignment as the controller's Guid with old and new
 * panel Guids. Either panel Guid may be null. The new value is exposed as PanelId rather than
 * NewValue.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerPanelChangedEvent : DomainEventBase<ControllerPanelChangedEvent>
    {
        public ControllerPanelChangedEvent(Guid controllerId, Guid? oldValue, Guid? panelId)
        {
            ControllerId = controllerId;
            OldValue = oldValue;
            PanelId = panelId;
        }

        public Guid ControllerId { get; }
        public Guid? OldValue { get; }
        public Guid? PanelId { get; }
    }
}
