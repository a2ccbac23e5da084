/*
 * Defines the DTM controller type: up to six circuits, one RTD per circuit, and DeviceType DTM.
 * All other behaviour comes from ControllerBase. CreateNew builds an unregistered, available DTM
 * with no circuits and no settings, then raises ControllerCreatedEvent for it.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    public class DTM : ControllerBase, IAttachedDevice
    {
        public DTM(Guid             controllerId, 
                   string           externalId, 
                   Guid?             panelId,
                   Guid             bonefishId, 
                   string           name, 
                   IEnumerable<ControllerSetting>? settings,  
                   IEnumerable<CircuitBase> circuits,
                   DeviceRegistrationStatus registrationStatus,
                   bool             isAvailable) : 
            base (controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {
            
        }

        public override int MaxCircuits => 6;
        public override int RtdsPerCircuit => 1;

        public override DeviceType ControllerType => DeviceType.DTM;

        public static DTM CreateNew(Guid   newGuid,
                                    string externalId,
                                    Guid?   panelId,
                                    Guid   networkDeviceId,
                                    string controllerName)
        {
            // Passing null settings gives an empty settings dictionary; networkDeviceId becomes
            // the BonefishId.
            var newEntity = new DTM(newGuid, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            newEntity.RaiseEvent(new ControllerCreatedEvent(newEntity));
            return newEntity;
        }
    }
}
