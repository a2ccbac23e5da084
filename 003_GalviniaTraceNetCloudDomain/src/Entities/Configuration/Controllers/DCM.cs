/*
 * Defines the DCM controller type: up to six circuits, no RTDs per circuit, and DeviceType DCM.
 * All state handling comes from ControllerBase. CreateNew builds a fresh, unregistered, available
 * DCM with no circuits and one default CurrentDeviceTemperature setting, then raises
 * ControllerCreatedEvent for it.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    public class DCM : ControllerBase, IAttachedDevice
    {
        /// <summary>
        /// Seeds every new DCM through CreateNew. The constructor copies these entries into each
        /// entity's own dictionary, keyed by setting and device index.
        /// </summary>
        private static readonly IEnumerable<ControllerSetting> DefaultSettings = new List<ControllerSetting>()
        {
            new (EmbryxControllerSetting.CurrentDeviceTemperature, "none", "degC", null, 0)
        };

        public DCM(Guid             controllerId,
                   string           externalId,
                   Guid?             panelId,
                   Guid             bonefishId,
                   string           name,
                   IEnumerable<ControllerSetting> settings,
                   IEnumerable<CircuitBase>       circuits,
                   DeviceRegistrationStatus registrationStatus,
                   bool             isAvailable) : 
            base (controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {
            
        }
        
        public override int MaxCircuits => 6;
        public override int RtdsPerCircuit => 0;

        public override DeviceType ControllerType => DeviceType.DCM;

        /// <summary>
        /// The new entity starts NotRegistered and available with an empty circuit list; the
        /// created event carries the entity itself.
        /// </summary>
        public static DCM CreateNew(Guid   controllerId,
                                    string externalId,
                                    Guid?   panelId,
                                    Guid   bonefishId,
                                    string name)
        {
            var entity = new DCM(controllerId, externalId, panelId, bonefishId, name, DefaultSettings, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            entity.RaiseEvent(new ControllerCreatedEvent(entity));
            return entity;
        }
    }
}
