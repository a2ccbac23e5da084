/*
 * Defines a panel-attachable controller with one circuit of eight RTDs, reported as
 * EmbryxType.HTC3. CreateNew builds a NotRegistered, available instance with null settings and an
 * empty circuit list and attaches the caller's address as a CanbusAddress setting. It then raises
 * Htc3ControllerCreatedEvent rather than the generic ControllerCreatedEvent.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using EmbryxType = Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    public class HTC3 : ControllerBase, IAttachedDevice
    {
        public HTC3(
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
        }

        public override int MaxCircuits => 1;

        public override int RtdsPerCircuit => 8;

        public override EmbryxType ControllerType => EmbryxType.HTC3;

        public static HTC3 CreateNew(
            Guid controllerId,
            string externalId,
            Guid? panelId,
            Guid networkDeviceId,
            String controllerName,
            string canbusAddress)
        {
            // networkDeviceId fills the bonefishId slot; panelId is forwarded and may be null.
            var controller = new HTC3(controllerId, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            // Added before the event is raised, so the event's controller already holds the
            // address; the unit is empty and the last argument is 0.
            controller.AddSetting(EmbryxControllerSetting.CanbusAddress, canbusAddress, "", 0);
            controller.RaiseEvent(new Htc3ControllerCreatedEvent(controller));
            return controller;
        }
    }
}
