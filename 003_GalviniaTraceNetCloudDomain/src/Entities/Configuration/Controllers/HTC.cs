/*
 * Defines a panel-attachable controller with one circuit of eight RTDs. CreateNew constructs a
 * NotRegistered, available instance with null settings and an empty circuit list and adds a
 * CanbusAddress setting from the caller's string. Only then does it raise
 * HtcControllerCreatedEvent, so the event is built from a controller that already carries the
 * address.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    public class HTC : ControllerBase, IAttachedDevice
    {
        public HTC(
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

        /// <summary>
        /// Spelled out in full because this file declares no EmbryxType alias; it names the same
        /// DeviceType enumeration that the alias in the other types refers to.
        /// </summary>
        public override Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType ControllerType => Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType.HTC;

        public static HTC CreateNew(
            Guid controllerId,
            string externalId,
            Guid? panelId,
            Guid networkDeviceId,
            String controllerName,
            string canbusAddress)
        {
            var controller = new HTC(controllerId, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            // The address is stored as given, with an empty unit string and a final argument of 0;
            // no format check happens here.
            controller.AddSetting(EmbryxControllerSetting.CanbusAddress, canbusAddress, "", 0);

            controller.RaiseEvent(new HtcControllerCreatedEvent(controller));
            return controller;
        }
    }
}
