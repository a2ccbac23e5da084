/*
 * Declares setting a DeviceRegistrationStatus on a controller found by external id. The
 * transaction date is optional and defaults to null.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface IUpdateControllerRegistrationStatusService
    {
        void UpdateController(string externalId, DeviceRegistrationStatus newStatus, DateTimeOffset? transactionDate = null);
    }
}
