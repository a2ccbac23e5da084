/*
 * Defines a panel-attachable controller allowing up to 72 circuits with no RTDs per circuit.
 * CreateNew seeds each new instance with DefaultSettings, a single RTD_3_TYPE entry valued "none"
 * in "degC", where the other factories pass null settings. It then constructs the instance as
 * NotRegistered and available with an empty circuit list and raises ControllerCreatedEvent.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using EmbryxType = Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    public class GenesisPanel485 : ControllerBase, IAttachedDevice
    {
        /// <summary>
        /// Static and shared: every CreateNew call passes this same sequence object to the base
        /// constructor, while the public constructor uses whatever settings the caller supplies.
        /// </summary>
        private static readonly IEnumerable<ControllerSetting> DefaultSettings = new[] { new ControllerSetting(EmbryxControllerSetting.RTD_3_TYPE, "none", "degC") };

        public GenesisPanel485(
            Guid controllerId,
            string externalId,
            Guid? panelId,
            Guid bonefishId,
            string name,
            IEnumerable<ControllerSetting> settings,
            IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus,
            bool isAvailable)
            : base(controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {
        }

        public override int MaxCircuits => 72;

        public override int RtdsPerCircuit => 0;

        public override EmbryxType ControllerType => EmbryxType.GenesisPanel485;

        public static GenesisPanel485 CreateNew(
            Guid controllerId,
            string externalId,
            Guid? panelId,
            Guid bonefishId,
            String name)
        {
            // panelId may be null and is forwarded as given; bonefishId goes straight to its own
            // slot.
            var controller = new GenesisPanel485(controllerId, externalId, panelId, bonefishId, name, DefaultSettings, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            controller.RaiseEvent(new ControllerCreatedEvent(controller));
            return controller;
        }
    }
}
