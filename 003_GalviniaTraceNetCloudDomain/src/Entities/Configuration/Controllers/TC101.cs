/*
 * Defines a panel-attachable controller with one circuit of one RTD. CreateNew builds a
 * NotRegistered, available instance from a caller-supplied id, an optional panel id and a network
 * device id, with null settings and an empty circuit list. It raises ControllerCreatedEvent on
 * that instance before returning it.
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
    /// Temperature Controller 1 Zone, 1 RTD, Type 101.
    /// </summary>
    public class TC101 : ControllerBase, IAttachedDevice
    {
        public TC101(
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
        {
            BonefishId = bonefishId;
        }

        public override int MaxCircuits => 1;

        /// <summary>
        /// One RTD per circuit, so with its single circuit the controller has 1 × 1 = 1 RTD in
        /// total.
        /// </summary>
        public override int RtdsPerCircuit => 1;

        public override EmbryxType ControllerType => EmbryxType.TC101;

        public static TC101 CreateNew(
            Guid newGuid,
            string externalId,
            Guid? panelId,
            Guid networkDeviceId,
            String controllerName)
        {
            // newGuid becomes the controller id and networkDeviceId fills the bonefishId slot.
            var controller = new TC101(newGuid, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            // Raised only once the instance is fully built, so the event receives the complete
            // controller.
            controller.RaiseEvent(new ControllerCreatedEvent(controller));

            return controller;
        }
    }
}
