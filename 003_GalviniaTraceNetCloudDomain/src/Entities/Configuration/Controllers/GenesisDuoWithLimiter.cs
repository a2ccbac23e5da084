/*
 * Defines a panel-less INativeDevice controller limited to a single circuit with two RTDs, plus a
 * settable Limiter reference to another controller. CreateNew builds a NotRegistered, available
 * instance with null settings and an empty circuit list, then raises ControllerCreatedEvent.
 * Neither the constructor nor CreateNew sets Limiter, so it stays null until a caller assigns it.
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
    public class GenesisDuoWithLimiter : ControllerBase, INativeDevice
    {
        public GenesisDuoWithLimiter(
            Guid controllerId,
            string externalId,
            Guid bonefishId,
            string name,
            IEnumerable<Settings.ControllerSetting> settings,
            IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus,
            bool isAvailable)
            : base(controllerId, externalId, null, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {
        }

        public override int MaxCircuits => 1;

        public override int RtdsPerCircuit => 2;

        public override EmbryxType ControllerType => EmbryxType.GenesisDuoWithLimiter;

        public static GenesisDuoWithLimiter CreateNew(
            Guid controllerId,
            string externalId,
            Guid networkDeviceId,
            String controllerName)
        {
            // networkDeviceId is passed in the bonefishId position; the panel id is fixed to null
            // by the constructor.
            var controller = new GenesisDuoWithLimiter(controllerId, externalId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            controller.RaiseEvent(new ControllerCreatedEvent(controller));

            return controller;
        }

        /// <summary>
        /// Typed as ControllerBase, so an instance of any controller subclass can be assigned, not
        /// only a Limiter.
        /// </summary>
        public ControllerBase Limiter { get; set; }
    }
}
