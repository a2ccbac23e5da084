/*
 * Defines a panel-attachable controller allowing up to 255 circuits with no RTDs per circuit and
 * latching alarms. Its constructor forwards every argument to ControllerBase unchanged, including
 * the caller's bonefishId and optional panelId. CreateNew builds a NotRegistered, available
 * instance with null settings and an empty circuit list, then raises ControllerCreatedEvent on it.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using System;
using System.Collections.Generic;
using EmbryxType = Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

// Only for onsite display.
public class T2000 : ControllerBase, IAttachedDevice
{
    public T2000(Guid controllerId,
                 string externalId,
                 Guid? panelId,
                 Guid bonefishId,
                 string name,
                 IEnumerable<ControllerSetting> settings,
                 IEnumerable<CircuitBase> circuits,
                 DeviceRegistrationStatus registrationStatus,
                 bool isAvailable)
        : base(controllerId,
               externalId,
               panelId,
               bonefishId,
               name,
               settings,
               circuits,
               registrationStatus,
               isAvailable)
    { }

    /// <summary>
    /// A fixed value for this type; the circuit list passed to the constructor is not checked
    /// against it here.
    /// </summary>
    public override int MaxCircuits => 255;

    public override int RtdsPerCircuit => 0;

    public override EmbryxType ControllerType => EmbryxType.T2000;

    /// <summary>
    /// Always true for this type, independent of settings.
    /// </summary>
    public override bool AlarmsAreLatching => true;

    public static T2000 CreateNew(Guid controllerId,
                                  string externalId,
                                  Guid? panelId,
                                  Guid bonefishId,
                                  String name)
    {
        // The id argument here is already named bonefishId and goes straight to that slot, where
        // several other factories map networkDeviceId into it.
        var controller = new T2000(controllerId,
                                   externalId,
                                   panelId,
                                   bonefishId,
                                   name,
                                   null,
                                   new List<CircuitBase>(),
                                   DeviceRegistrationStatus.NotRegistered,
                                   true);

        // Raised after construction, so the event carries the finished controller.
        controller.RaiseEvent(new ControllerCreatedEvent(controller));

        return controller;
    }
}
