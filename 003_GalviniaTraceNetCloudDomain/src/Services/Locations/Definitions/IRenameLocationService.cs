/*
 * Declares renaming a location, found by Guid id, to a new name.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions
{
	public interface IRenameLocationService
    {
        void RenameLocation(Guid locationId, string newLocationName);
    }
}
