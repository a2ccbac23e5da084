/*
 * Defines the TC202 controller model as a ControllerBase with two circuit slots and one RTD per
 * circuit. CreateNew builds an empty, unregistered, available instance and raises
 * ControllerCreatedEvent for it. The constructor instead takes stored values as given and raises
 * nothing.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    public class TC202 : ControllerBase, IAttachedDevice
    {
        public TC202(Guid controllerId, string externalId, Guid? panelId, Guid bonefishId, string name, 
            IEnumerable<ControllerSetting> settings, IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus, bool isAvailable)
            : base(controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {

        }

        /// <summary>
        /// Per-model limits: 2 circuits times 1 RTD each gives 2 RTD positions for the whole
        /// controller.
        /// </summary>
        public override int MaxCircuits => 2;

        public override int RtdsPerCircuit => 1;

        public override DeviceType ControllerType => DeviceType.TC202;

        public static TC202 CreateNew(Guid newGuid, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName)
        {
            // The network device id fills the bonefishId parameter. Settings go in as null, and
            // the circuit list starts empty.
            var newEntity = new TC202(newGuid, externalId, panelId, networkDeviceId, controllerName, null,
                new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);

            // The event is raised after construction, so it carries the finished controller.
            newEntity.RaiseEvent(new ControllerCreatedEvent(newEntity));

            return newEntity;
        }
    }
}
