/*
 * Creates a circuit reached by a single Modbus address, with no subaddress. The call also takes a
 * nullable panel id, the controller's Guid, external id and name, and the network device Guid;
 * circuit name and process tag may be null.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface ICreateNGC30CircuitService
{
    void CreateCircuit(
        Guid? panelId,
        Guid controllerId,
        string controllerExternalId,
        Guid networkDeviceId,
        string controllerName,
        Guid circuitId,
        int modbusAddress,
        int circuitNumber,
        IEnumerable<CircuitSetting> settings,
        [CanBeNull] string circuitName = null,
        [CanBeNull] string processTagName = null);
}
