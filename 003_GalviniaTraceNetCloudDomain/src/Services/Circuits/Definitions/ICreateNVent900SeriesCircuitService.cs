/*
 * Creates a circuit reached over Modbus by address and subaddress, under a controller given by
 * both Guid and external id, with a nullable panel id. The name and process tag are optional and
 * may be null.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using JetBrains.Annotations;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;

public interface ICreateNVent900SeriesCircuitService
{
    void CreateCircuit(
        Guid? panelId,
        Guid controllerId,
        string controllerExternalId,
        Guid circuitId,
        int modbusAddress,
        int modbusSubaddress,
        int circuitNumber,
        IEnumerable<CircuitSetting> settings,
        [CanBeNull] string circuitName = null,
        [CanBeNull] string processTagName = null);
}
