/*
 * Declares setting a system snapshot's color, which is passed as a string.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
	public interface ISystemSnapshotColorChangeService
	{
		void ChangeSystemSnapshotColor(Guid snapshotId, string color);
	}
}
