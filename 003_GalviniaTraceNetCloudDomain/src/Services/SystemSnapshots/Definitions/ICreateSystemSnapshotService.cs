/*
 * Declares AddSystemSnapshot with a caller-chosen id, a name, a timestamp, icon and color strings,
 * and a list of note strings.
 */
using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions
{
	public interface ICreateSystemSnapshotService
	{
		void AddSystemSnapshot(Guid snapshotId, string snapshotName, DateTimeOffset timestamp,
			string icon, string color, IList<string> notes);
	}
}
