/*
 * Declares replacing the timestamp of a system snapshot found by Guid id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
	public interface ISystemSnapshotTimestampChangeService
	{
		void ChangeSystemSnapshotTimestamp(Guid snapshotId, DateTimeOffset timestamp);
	}
}
