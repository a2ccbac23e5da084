/*
 * Defines a panel-attachable controller with one circuit of two RTDs whose alarms latch. CreateNew
 * builds an available instance that is already Registered, with null settings and an empty circuit
 * list. It raises NV910ControllerCreatedEvent instead of the generic ControllerCreatedEvent, so
 * code waiting for this type-specific event can tell it apart.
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
    /// Native Virtual Controller with 910 ECMs
    /// </summary>
    public class NV910 : ControllerBase, IAttachedDevice
    {
        public NV910(
            Guid controllerId,
            string externalId,
            Guid? panelId,
            Guid bonefishId,
            string name,
            IEnumerable<Settings.ControllerSetting> settings,
            IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus,
            bool isAvailable)
            : base(controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        { }

        public override int MaxCircuits => 1;

        public override int RtdsPerCircuit => 2;

        public override EmbryxType ControllerType => EmbryxType.NV910;

        /// <summary>
        /// Fixed to true for this type, regardless of settings or configuration.
        /// </summary>
        public override bool AlarmsAreLatching => true;

        public static NV910 CreateNew(
            Guid controllerId,
            string externalId,
            Guid? panelId,
            Guid networkDeviceId,
            String controllerName)
        {
            // Starts as Registered, not NotRegistered; networkDeviceId fills the bonefishId slot
            // and panelId may be null.
            var controller = new NV910(controllerId, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.Registered, true);

            // Raised after construction, so the event receives the complete controller.
            controller.RaiseEvent(new NV910ControllerCreatedEvent(controller));
            return controller;
        }
    }
}
