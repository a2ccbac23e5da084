/*
 * Builds external id strings for controllers, circuits and DTM devices. Controller and DTM ids
 * load the parent network device through the repository, take the serial number from its external
 * id and pass it to EmbryxIdHelper.CreateExternalId. Circuit ids are derived from an existing
 * controller external id through EmbryxId, and that path does not use the repository.
 */
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services;

public class ExternalIdGeneratorService : IExternalIdGeneratorService
{
    /// <summary>
    /// Used only to load the parent network device whose external id supplies the serial number.
    /// </summary>
    private readonly INetworkDeviceRepository _networkDeviceRepository;

    public ExternalIdGeneratorService(INetworkDeviceRepository networkDeviceRepository)
    {
        _networkDeviceRepository = networkDeviceRepository;
    }

    public string GenerateControllerId(Guid networkDeviceId, DeviceType controllerType, int address)
    {
        // The serial number is read straight from the external id of the device this call returns.
        var networkDevice = _networkDeviceRepository.GetById(networkDeviceId);
        var serialNo = EmbryxIdHelper.GetSerialNumber(networkDevice.ExternalId);
        // The third and fifth arguments are fixed at 0, so only the serial number, type and
        // address vary between calls.
        return EmbryxIdHelper.CreateExternalId(serialNo, controllerType, 0, address, 0);
    }

    /// <summary>
    /// Generate a Controller Circuit id based on a controller external id (where the circuit is connected to) and the channel.
    /// Optionally specify context/modbus overrides.
    /// </summary>
    public string GenerateCircuitId(string controllerExternalId, int channel, string? contextOverride = null, int modbusOverride = 0)
    {
        var controllerEmbryxId = new EmbryxId(controllerExternalId);
        // Rejects ids that do not parse as a controller, so a circuit id is never derived from
        // another kind of device id.
        if (!controllerEmbryxId.IsController())
        {
            throw new TraceNetCloudException("Invalid Controller ExternalId: " + controllerExternalId);
        }
        var circuitId = controllerEmbryxId.ToCircuitId(channel, contextOverride, modbusOverride);
        return circuitId.ExternalId;

    }

    public string GenerateDtmId(Guid networkDeviceId, DeviceType deviceType, int address)
    {
        // Same steps as GenerateControllerId; only the type passed through differs.
        var networkDevice = _networkDeviceRepository.GetById(networkDeviceId);
        var serialNo = EmbryxIdHelper.GetSerialNumber(networkDevice.ExternalId);
        return EmbryxIdHelper.CreateExternalId(serialNo, deviceType, 0, address, 0);
    }
}
