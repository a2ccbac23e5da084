/*
 * Defines a panel-attachable controller with a single circuit carrying two RTDs. CreateNew builds
 * a NotRegistered, available instance with null settings and an empty circuit list, then raises
 * ControllerCreatedEvent on it before returning. The alarms keep the ControllerBase behaviour
 * since nothing here overrides AlarmsAreLatching.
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
    /// Dual Zone Temperature control using modbus on the panel.
    /// </summary>
    public class TC201 : ControllerBase, IAttachedDevice
    {
        public TC201(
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

        /// <summary>
        /// Two RTDs on its one circuit give the controller 1 × 2 = 2 RTDs in total.
        /// </summary>
        public override int RtdsPerCircuit => 2;

        public override EmbryxType ControllerType => EmbryxType.TC201;

        public static TC201 CreateNew(
            Guid newGuid,
            string externalId,
            Guid? panelId,
            Guid networkDeviceId,
            String controllerName)
        {
            // newGuid becomes the controller id, networkDeviceId fills the bonefishId slot, and
            // panelId may be null.
            var controller = new TC201(newGuid, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            // Raised after construction, so the event gets the finished controller.
            controller.RaiseEvent(new ControllerCreatedEvent(controller));

            return controller;
        }
    }
}
