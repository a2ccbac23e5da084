/*
 * Defines a controller type fixed at ten circuits with one RTD per circuit, built on the shared
 * controller base. The factory is the route for brand-new controllers. It starts each one
 * unregistered and available, with settings passed as null and an empty circuit list. It then
 * raises a creation event so listeners learn of the controller.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

public class AS_TS366 : ControllerBase, IAttachedDevice
{
    public AS_TS366(Guid controllerId, string externalId, Guid? panelId, Guid bonefishId, string name, IEnumerable<ControllerSetting> settings, IEnumerable<CircuitBase> circuits, DeviceRegistrationStatus registrationStatus, bool isAvailable) : base(controllerId, externalId, panelId, bonefishId, name, settings, circuits, registrationStatus, isAvailable)
    {
        BonefishId = bonefishId;
    }

    public override int MaxCircuits => 10;

    public override int RtdsPerCircuit => 1;

    public override DeviceType ControllerType => DeviceType.AS_TS366;

    public static AS_TS366 CreateNew(Guid newGuid, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName)
    {
        // The factory's networkDeviceId argument fills the constructor's bonefishId parameter.
        var controller = new AS_TS366(newGuid, externalId, panelId, networkDeviceId, controllerName, null, new List<CircuitBase>(), DeviceRegistrationStatus.NotRegistered, true);

        // The event is raised only after construction, so it carries the fully built controller.
        controller.RaiseEvent(new ControllerCreatedEvent(controller));
        return controller;
    }
}
