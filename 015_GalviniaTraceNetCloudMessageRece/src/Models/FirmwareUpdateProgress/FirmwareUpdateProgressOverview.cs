/*
 * Maps the top level of a firmware update progress JSON message and holds the details of each
 * operation in Operations.
 */
using Newtonsoft.Json;
using System;
using Galvinia.TraceNetCloud.Dalrevik;

namespace Galvinia.TraceNetCloud.MessageReceiver.Models.FirmwareUpdateProgress
{
    public class FirmwareUpdateProgressOverview
    {
        [JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("operations")]
		public FirmwareUpdateProgressDetail[] Operations { get; set; }

		[JsonProperty("progress")]
		public float Progress { get; set; }

		/// <summary>
		/// This property is bound to an enum, so a status string the enum does not name makes
		/// deserialization throw.
		/// </summary>
		[JsonProperty("status")]
		public EmbryxEnums.FirmwareUpdateStatus Status { get; set; }

		[JsonProperty("timestamp")]
		public string Timestamp { get; set; }

		[JsonProperty("version")]
		public string Version { get; set; }
    }
}
