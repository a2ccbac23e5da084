/*
 * Declares setting a completion date on an entry found by external id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions
{
	public interface IUpdateFirmwareCompletionService
    {
        void UpdateCompletionDate(string externalId, DateTimeOffset completionDate);
    }
}
