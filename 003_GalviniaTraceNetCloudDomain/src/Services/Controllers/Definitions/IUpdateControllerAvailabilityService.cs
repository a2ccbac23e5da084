/*
 * Declares setting a controller's availability flag, with the controller found by external id,
 * along with a transaction timestamp.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface IUpdateControllerAvailabilityService
	{
		void UpdateControllerAvailability(string externalId, bool isAvailable, DateTimeOffset transactionDate);
	}
}
