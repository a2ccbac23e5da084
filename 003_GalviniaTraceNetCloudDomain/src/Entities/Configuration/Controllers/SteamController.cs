/*
 * Defines a controller with one circuit and no RTDs, declared in a file-scoped namespace. It
 * implements no device interface, yet accepts an optional panel id that it forwards to
 * ControllerBase. CreateNew builds an available instance that starts as Registered, with null
 * settings and an empty circuit list, and raises ControllerCreatedEvent before returning it.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using EmbryxType = Galvinia.TraceNetCloud.Dalrevik.Enumerations.DeviceType;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

public class SteamController : ControllerBase
{
    public SteamController(Guid controllerId,
                           string externalId,
                           Guid? panelId,
                           Guid bonefishId,
                           string name,
                           IEnumerable<Settings.ControllerSetting> settings,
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

    public override int MaxCircuits => 1;

    /// <summary>
    /// Reports 0 RTDs for its single circuit, so the per-controller total is 1 × 0 = 0.
    /// </summary>
    public override int RtdsPerCircuit => 0;

    public override EmbryxType ControllerType => EmbryxType.SteamController;

    public static SteamController CreateNew(Guid newGuid, string externalId, Guid? panelId, Guid networkDeviceId, String controllerName)
    {
        // newGuid becomes the controller id and networkDeviceId fills the bonefishId slot; panelId
        // is forwarded and may be null. Registration starts at Registered, where most factories
        // here begin at NotRegistered.
        var controller = new SteamController(newGuid,
                                             externalId,
                                             panelId,
                                             networkDeviceId,
                                             controllerName,
                                             null,
                                             new List<CircuitBase>(),
                                             DeviceRegistrationStatus.Registered,
                                             true);

        // Raised on the complete instance, before the caller receives it.
        controller.RaiseEvent(new ControllerCreatedEvent(controller));

        return controller;
    }
}
