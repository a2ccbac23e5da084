/*
 * Maps one operation entry of a firmware update progress JSON message; the JsonProperty attributes
 * bind lowercase keys such as deviceid to these properties.
 */
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.MessageReceiver.Models.FirmwareUpdateProgress
{
    public class FirmwareUpdateProgressDetail
    {
		[JsonProperty("path")]
		public string ComponentPath { get; set; }

		[JsonProperty("type")]
		public string ComponentType { get; set; }

		[JsonProperty("deviceid")]
		public string DeviceID { get; set; }

		[JsonProperty("progress")]
		public float Progress { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }
    }
}
