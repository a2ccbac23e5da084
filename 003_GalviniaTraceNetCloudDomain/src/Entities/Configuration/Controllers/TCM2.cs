/*
 * Defines the TCM2 controller model: a ControllerBase limited to two circuits with one RTD each.
 * New controllers come from CreateNew, which starts them empty, unregistered and available and
 * raises ControllerCreatedEvent. The constructor restores an existing controller with whatever
 * status it is given.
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
    public class TCM2 : ControllerBase, IAttachedDevice
    {
        public TCM2(Guid controllerId, string externalId, Guid? panelId, Guid bonefishId, string name, 
            IEnumerable<ControllerSetting> settings, IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus, bool isAvailable)
            : base(controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {

        }

        /// <summary>
        /// 2 circuits times 1 RTD each gives 2 RTD positions, the same limits as TC202.
        /// </summary>
        public override int MaxCircuits => 2;

        public override int RtdsPerCircuit => 1;

        public override DeviceType ControllerType => DeviceType.TCM2;

        public static TCM2 CreateNew(Guid newGuid, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName)
        {
            // The networkDeviceId argument is stored through the bonefishId parameter. Null
            // settings and an empty circuit list mark the controller as unconfigured.
            var newEntity = new TCM2(newGuid, externalId, panelId, networkDeviceId, controllerName, null,
                new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);

            // The created event is raised after construction and wraps the new instance.
            newEntity.RaiseEvent(new ControllerCreatedEvent(newEntity));

            return newEntity;
        }
    }
}
