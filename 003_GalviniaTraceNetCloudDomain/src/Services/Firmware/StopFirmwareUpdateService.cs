/*
 * Stops a firmware update on the first Swordfish the repository returns, then raises a
 * SwordfishFirmwareUpdateStoppedEvent with that device's GatewayId setting value. A missing
 * Swordfish, or a missing or blank GatewayId, throws before anything is written. If an update is
 * still pending or in progress below 100 percent, a new progress record with status NonePending is
 * stored first. Otherwise only the event is raised.
 */
using System;
using System.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware
{
    public class StopFirmwareUpdateService : IStopFirmwareUpdateService
    {
        
        private readonly ILogHelper _logHelper;
        private readonly IDomainEventCollector _domainEventCollector;
        private readonly ISwordfishRepository _swordfishRepository;
        private readonly IFirmwareInfoRepository _firmwareInfoRepository;

        public StopFirmwareUpdateService(ILogHelper logHelper, IDomainEventCollector domainEventCollector, 
            ISwordfishRepository swordfishRepository, IFirmwareInfoRepository firmwareInfoRepository)
        {
            _logHelper = logHelper;
            _domainEventCollector = domainEventCollector;
            _swordfishRepository = swordfishRepository;
            _firmwareInfoRepository = firmwareInfoRepository;
        }


        public void StopFirmwareUpdate()
        {
            _logHelper.LogTrace();
            var swordfish = _swordfishRepository.GetAll().FirstOrDefault();
            if (swordfish == null)
            {
                throw new TraceNetCloudException("Could not find any active gateway");
            }
            // The first check catches a null setting and the second a null or whitespace
            // CurrentValue. Passing both is what lets the event below use the ! operator.
            if (swordfish.Settings[EmbryxNetworkDeviceSetting.GatewayId] == null || string.IsNullOrWhiteSpace(swordfish.Settings[EmbryxNetworkDeviceSetting.GatewayId]?.CurrentValue))
            {
                throw new TraceNetCloudException("Could not find any active gatewayId");
            }
            var firmwareUpdateProgress = swordfish.FirmwareUpdateProgress;
            // For example, progress 40 with status InProgress stores a new record at 40 marked
            // NonePending. Progress 100, or any status other than Pending or InProgress, stores
            // nothing.
            if(firmwareUpdateProgress != null && firmwareUpdateProgress.Progress != 100)
            {
                if (firmwareUpdateProgress.Status == EmbryxEnums.FirmwareUpdateStatus.Pending ||
                    firmwareUpdateProgress.Status == EmbryxEnums.FirmwareUpdateStatus.InProgress)
                {
                    _firmwareInfoRepository.InsertFirmwareUpdateProgress(swordfish.DeviceId,
                        StopFirmwareUpdate(firmwareUpdateProgress.VersionNumber, firmwareUpdateProgress.Progress)
                    );
                }
            }
            _domainEventCollector.Collect(new SwordfishFirmwareUpdateStoppedEvent(swordfish.Settings[EmbryxNetworkDeviceSetting.GatewayId]!.CurrentValue));
        }

        /// <summary>
        /// Keeps the version and the last progress, stamps both leading timestamps with the current
        /// UTC time and leaves the third timestamp null.
        /// </summary>
        private FirmwareUpdateProgress StopFirmwareUpdate(string versionNumber, int lastUpdateProgress)
        {
            return new FirmwareUpdateProgress(versionNumber, (short) lastUpdateProgress, DateTimeOffset.UtcNow, DateTimeOffset.UtcNow,
                null,
                EmbryxEnums.FirmwareUpdateStatus.NonePending);
        }
    }
}
