/*
 * One open setting of a device, as read by the handler's SQL. SettingType holds the setting enum's
 * name as text.
 */
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig.Models
{
    public struct DeviceReadingModel
    {
        public string DeviceType { get; set; }
        public Guid DeviceId { get; set; }
        public string? ExternalId { get; set; }
        public string SettingType { get; set; }
        public string? CurrentValue { get; set; }
    }
}
