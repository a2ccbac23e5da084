/*
 * Defines a panel-attachable controller with 18 circuits of one RTD each. It matches TC1818 in
 * every member except the ControllerType it reports, TC1818_SR. CreateNew builds a NotRegistered,
 * available instance with null settings and an empty circuit list, then raises
 * ControllerCreatedEvent on it before returning.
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
    /// Zone Controller 18 Zone, 1 RTD, Type 1818 SR.
    /// </summary>
    public class TC1818_SR : ControllerBase, IAttachedDevice
    {
        public TC1818_SR(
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

        /// <summary>
        /// With RtdsPerCircuit at 1, a full set of 18 circuits amounts to 18 × 1 = 18 RTDs.
        /// </summary>
        public override int MaxCircuits => 18;

        public override int RtdsPerCircuit => 1;

        public override EmbryxType ControllerType => EmbryxType.TC1818_SR;

        public static TC1818_SR CreateNew(
            Guid newGuid,
            string externalId,
            Guid? panelId,
            Guid networkDeviceId,
            String controllerName)
        {
            // newGuid becomes the controller id, networkDeviceId fills the bonefishId slot, and
            // panelId may be null.
            var controller = new TC1818_SR(newGuid, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            // Raised after construction, so the event gets the finished controller.
            controller.RaiseEvent(new ControllerCreatedEvent(controller));

            return controller;
        }
    }
}
