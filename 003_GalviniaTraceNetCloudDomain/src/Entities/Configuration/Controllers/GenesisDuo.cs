/*
 * Defines a panel-less controller type implementing INativeDevice that allows two circuits with
 * two RTDs each. Its constructor forwards everything to ControllerBase with a null panel id.
 * CreateNew builds a fresh NotRegistered, available instance with null settings and an empty
 * circuit list before raising ControllerCreatedEvent on it.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using EmbryxType = Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    /// <summary>
    /// A native device at any public location that does primary control.
    /// </summary>
    public class GenesisDuo : ControllerBase, INativeDevice
    {
        public GenesisDuo(
            Guid controllerId,
            string externalId,
            Guid bonefishId,
            string name,
            IEnumerable<Settings.ControllerSetting> settings,
            IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus,
            bool isAvailable)
            : base(controllerId, externalId, null, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        { }

        public override int MaxCircuits => 2;

        public override int RtdsPerCircuit => 2;

        public override EmbryxType ControllerType => EmbryxType.GenesisDuo;

        public static GenesisDuo CreateNew(
            Guid controllerId,
            string externalId,
            Guid networkDeviceId,
            String controllerName)
        {
            // The networkDeviceId argument is passed in the bonefishId position, and registration
            // starts as NotRegistered.
            var controller = new GenesisDuo(controllerId, externalId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            // Raised only after construction finishes, so the event receives a fully built
            // controller.
            controller.RaiseEvent(new ControllerCreatedEvent(controller));

            return controller;
        }
    }
}
