/*
 * Translates between device Guids and address strings, either one at a time or as a batch
 * dictionary.
 */
namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IDeviceRepository
{
    Guid GetDeviceIdForDeviceAddress(string deviceAddress);
    string GetDeviceAddressForDevice(Guid deviceId);
    Dictionary<Guid, string> GetDeviceAddressForDevice(List<Guid> deviceIds);
}
