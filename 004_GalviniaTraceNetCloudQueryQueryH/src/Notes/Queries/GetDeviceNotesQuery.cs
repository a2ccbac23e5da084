/*
 * Query naming the device whose notes are fetched; its DeviceId is bound to @deviceId.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Queries
{
	public class GetDeviceNotesQuery : IQuery
	{
		public Guid DeviceId { get; set; }
	}
}
