/*
 * Declares recording update progress for a device found by external id. It takes a version, a
 * short progress value passed as in, a FirmwareUpdateStatus and a timestamp.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions
{
    public interface IRecordFirmwareUpdateProgressService
    {
        void RecordProgress(string externalId, string version, in short progress, FirmwareUpdateStatus newStatus, DateTimeOffset updateTimestamp);
    }
}
