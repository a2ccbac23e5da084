/*
 * Defines a panel-attachable module whose circuit limit comes from the static
 * NumberOfCircuitsInSlot field, with two RTDs per circuit and latching alarms. CreateNew starts
 * the module as Registered and returns it directly, without raising a creation event.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using EmbryxType = Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    /// <summary>
    /// This controller is attached to an 5-Slot Panel.
    /// </summary>
    public class NGC30_Module : ControllerBase, IAttachedDevice
    {
        /// <summary>
        /// Public, static and writable: assigning a new value changes MaxCircuits for every
        /// NGC30_Module at once, because the property reads this field on each access. With the
        /// initial value, MaxCircuits is 5.
        /// </summary>
        public static int NumberOfCircuitsInSlot = 5;

        public NGC30_Module(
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

        public override int MaxCircuits => NumberOfCircuitsInSlot;

        public override int RtdsPerCircuit => 2;

        public override EmbryxType ControllerType => EmbryxType.NGC30_Module;

        public override bool AlarmsAreLatching => true;

        public static NGC30_Module CreateNew(
            Guid controllerId,
            string externalId,
            Guid? panelId,
            Guid networkDeviceId,
            String controllerName)
        {
            // Settings are null and the circuit list is empty; networkDeviceId fills the
            // bonefishId slot and panelId may be null.
            return new NGC30_Module(controllerId, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.Registered, true);
        }
    }
}
