/*
 * Models a panel-less controller whose circuit limit depends on its EcmConfiguration, with one RTD
 * per circuit. Duo gives a MaxCircuits of 0 and every other value gives 2. CreateNew builds an
 * available, NotRegistered instance with null settings and an empty circuit list, then raises
 * ControllerCreatedEvent on it.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using EmbryxType = Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers
{
    public class ECM : ControllerBase
    {
        public ECM(
            Guid controllerId,
            string externalId,
            Guid bonefishId,
            string name,
            IEnumerable<Settings.ControllerSetting> settings,
            EcmConfiguration configuration,
            IEnumerable<CircuitBase> circuits,
            DeviceRegistrationStatus registrationStatus,
            bool isAvailable)
            : base(controllerId, externalId, null, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
        {
            Configuration = configuration;
        }

        public EcmConfiguration Configuration { get; set; }

        /// <summary>
        /// Evaluated on each access and not cached, so setting Configuration to Duo after
        /// construction drops the limit from 2 to 0 for that same instance.
        /// </summary>
        public override int MaxCircuits => Configuration == EcmConfiguration.Duo ? 0 : 2;

        public override int RtdsPerCircuit => 1;

        public override EmbryxType ControllerType => EmbryxType.ECM;

        public static ECM CreateNew(Guid newGuid, string externalId, Guid networkDeviceId, String controllerName, EcmConfiguration config)
        {
            // networkDeviceId is passed in the bonefishId position.
            var controller = new ECM(newGuid, externalId, networkDeviceId, controllerName, null, config, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);
            controller.RaiseEvent(new ControllerCreatedEvent(controller));

            return controller;
        }
    }
}
