/*
 * Carries one network node's identity, type and firmware version together with its own settings,
 * installed device serial mappings and circuit settings. All three lists start empty, and Status
 * defaults to NotRegistered.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

public class NetworkNodeSettings
{
   public Guid Id { get; set; }
   public string? Name { get; set; }
   public string? SerialNumber { get; set; }
   public string? FirmwareVersion { get; set; }
   public NetworkNodeType Type { get; set; }
   public List<ConfigurationSetting> NodeSettings { get; set; } = new();
   public List<SerialNumberMapping> InstalledDevices { get; set; } = new();
   public List<CircuitSetting> CircuitSettings { get; set; } = new();
   public DeviceRegistrationStatus Status { get; set; } = DeviceRegistrationStatus.NotRegistered;
}
