/*
 * Declares creating a location from a caller-chosen Guid id and a name.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions
{
	public interface ICreateLocationService
	{
		void CreateLocation(Guid locationId, string locationName);
	}
}
