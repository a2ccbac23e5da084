/*
 * Defines a controller with one circuit and two RTDs that implements IAttachedDevice yet always
 * passes a null panel id to ControllerBase, since neither its constructor nor CreateNew accepts
 * one. CreateNew builds a NotRegistered, available instance with null settings and an empty
 * circuit list and raises ControllerCreatedEvent. GenesisDuoWithLimiter can reference such an
 * instance through its Limiter property.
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
    public class Limiter : ControllerBase, IAttachedDevice
    {
        public Limiter(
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

        public override int MaxCircuits => 1;

        public override int RtdsPerCircuit => 2;

        public override EmbryxType ControllerType => EmbryxType.Limiter;

        public static Limiter CreateNew(
            Guid controllerId,
            string externalId,
            Guid networkDeviceId,
            String controllerName)
        {
            // networkDeviceId is passed in the bonefishId position.
            var controller = new Limiter(controllerId, externalId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            // The event is raised on the finished instance before it is returned.
            controller.RaiseEvent(new ControllerCreatedEvent(controller));

            return controller;
        }
    }
}
