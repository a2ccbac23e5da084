/*
 * Defines the TCM18 controller model, the largest of these models by RTD count: eighteen circuits
 * with two RTDs each. CreateNew makes an empty, unregistered, available controller and raises
 * ControllerCreatedEvent for it. The constructor rebuilds from given values without raising an
 * event.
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
    public class TCM18 : ControllerBase, IAttachedDevice
    {
        public TCM18(Guid controllerId, string externalId, Guid? panelId, Guid bonefishId, string name, 
            IEnumerable<ControllerSetting> settings, IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus, bool isAvailable)
            : base(controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {

        }

        /// <summary>
        /// 18 circuits times 2 RTDs per circuit gives 36 RTD positions in total. This is the only
        /// model shown with more than one RTD per circuit.
        /// </summary>
        public override int MaxCircuits => 18;

        public override int RtdsPerCircuit => 2;

        public override DeviceType ControllerType => DeviceType.TCM18;

        public static TCM18 CreateNew(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName)
        {
            // Here networkDeviceId becomes the bonefishId argument. Settings are passed as null,
            // the circuit list is empty, and the status is fixed to NotRegistered with
            // availability true.
            var newEntity = new TCM18(controllerId, externalId, panelId, networkDeviceId, 
                controllerName, null,
                new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            // The event is raised only once the entity exists, so it refers to the complete
            // object.
            newEntity.RaiseEvent(new ControllerCreatedEvent(newEntity));

            return newEntity;
        }
    }
}
