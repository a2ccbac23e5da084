/*
 * Plain settable carrier for six names, site down to circuit, that fulfils
 * IHaveDeviceNameHierarchy with no validation or behavior of its own.
 */
using Galvinia.TraceNetCloud.Messaging;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Models
{
	internal class DeviceNameHierarchy : IHaveDeviceNameHierarchy
	{
		public string SiteName { get; set; }

		public string LocationName { get; set; }

		public string BridgeName { get; set; }

		public string PanelName { get; set; }

		public string ControllerName { get; set; }

		public string CircuitName { get; set; }
	}
}
