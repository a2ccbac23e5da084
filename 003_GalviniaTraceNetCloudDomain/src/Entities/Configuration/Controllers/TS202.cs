/*
 * Defines the TS202 controller model: two circuits with one RTD each. After calling the base, the
 * constructor sets BonefishId itself. CreateNew returns an empty, unregistered, available TS202
 * and raises ControllerCreatedEvent; the constructor alone raises nothing.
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
    public class TS202 : ControllerBase, IAttachedDevice
    {
        public TS202(Guid controllerId, string externalId, Guid? panelId, Guid bonefishId, string name, 
            IEnumerable<ControllerSetting> settings, IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus, bool isAvailable)
            : base(controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {
            // BonefishId is assigned from the argument after the base constructor, so the property
            // ends construction holding this value.
            BonefishId = bonefishId;
        }

        /// <summary>
        /// 2 circuits times 1 RTD gives 2 RTD positions, matching TC202 and TCM2.
        /// </summary>
        public override int MaxCircuits => 2;

        public override int RtdsPerCircuit => 1;

        public override DeviceType ControllerType => DeviceType.TS202;

        public static TS202 CreateNew(Guid newGuid, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName)
        {
            // networkDeviceId feeds the bonefishId parameter and is then written to BonefishId in
            // the constructor. Settings start null and the circuit list starts empty.
            var newEntity = new TS202(newGuid, externalId, panelId, networkDeviceId, controllerName, null,
                new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);

            // The event is raised after construction, so it wraps a complete controller.
            newEntity.RaiseEvent(new ControllerCreatedEvent(newEntity));

            return newEntity;
        }
    }
}
