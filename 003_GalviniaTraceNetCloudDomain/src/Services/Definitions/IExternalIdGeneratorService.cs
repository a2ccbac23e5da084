/*
 * Declares builders of string external ids. Controller and DTM ids are built from a network device
 * id, a DeviceType and an address. Circuit ids are built from the controller's external id and a
 * channel, with an optional context string (null by default) and Modbus override (0 by default).
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Definitions
{
    public interface IExternalIdGeneratorService
    {
        string GenerateControllerId(Guid networkDeviceId, DeviceType controllerType, int address);
        string GenerateDtmId(Guid networkDeviceId, DeviceType deviceType, int address);
        
        string GenerateCircuitId(string controllerExternalId, int channel, string contextOverride = null, int modbusOverride = 0);
    }
}
