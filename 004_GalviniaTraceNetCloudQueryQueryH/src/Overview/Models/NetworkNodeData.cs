/*
 * Tree node for a network element: identity, parent link, display name, type, registration and
 * communication status, firmware fields and child nodes. Defaults make a fresh node an
 * unregistered Location named "Unassigned" with empty ids and strings. Children starts as an empty
 * list, so nodes can be appended without a null check.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Models
{
	public class NetworkNodeData
	{
		public Guid Id { get; set; } = Guid.Empty;

        public Guid ParentId { get; set; } = Guid.Empty;

		public string ExternalId { get; set; } = string.Empty;

		public string Address { get; set; } = string.Empty;

		public string Name { get; set; } = "Unassigned";

		public NetworkNodeType Type { get; set; } = NetworkNodeType.Location;

		public string AlertMessage { get; set; } = string.Empty;

		public DeviceRegistrationStatus RegistrationStatus { get; set; } = DeviceRegistrationStatus.NotRegistered;

		public CommStatus CommStatus { get; set; }

		public List<NetworkNodeData> Children { get; set; } = new List<NetworkNodeData>();

        public DateTime LastUpdatedDate { get; set; }

        public string FirmwareVersion { get; set; }

        public string PendingFirmwareVersion { get; set; }

        public string FirmwareUpdateProgressPercentage { get; set; }
    }
}
