/*
 * Records one firmware update progress report for the device named by an external id, while
 * holding an AutoMutex named FirmwareMutex. The id is parsed into an EmbryxId, which picks the
 * branch. For a network device, a FirmwareUpdateProgress record is stored through the firmware
 * info repository and a progress or completion event is collected. For a controller, each matching
 * controller records the progress itself and is saved with its pending events. Any other id is
 * rejected. Every exception, including that rejection, is caught and logged, so callers never see
 * a failure.
 */
using System;
using System.Collections.Generic;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware
{
    public class RecordFirmwareUpdateProgressService : IRecordFirmwareUpdateProgressService
    {
        private readonly ILogHelper _logHelper;
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        private readonly IFirmwareInfoRepository _firmwareInfoRepository;
        private readonly IControllerRepository _controllerRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        
        public RecordFirmwareUpdateProgressService(ILogHelper logHelper, INetworkDeviceRepository networkDeviceRepository, IFirmwareInfoRepository firmwareInfoRepository, IControllerRepository controllerRepository, 
            IDomainEventCollector domainEventCollector)
        {
            _logHelper = logHelper;
            _networkDeviceRepository = networkDeviceRepository;
            _firmwareInfoRepository = firmwareInfoRepository;
            _controllerRepository = controllerRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void RecordProgress(string? externalId, string version, in short progress,
            EmbryxEnums.FirmwareUpdateStatus newStatus, DateTimeOffset updateTimestamp)
        {
            // The using declaration disposes the AutoMutex only when the method returns, so it
            // covers the whole try/catch below.
            using var _ = new AutoMutex("FirmwareMutex");

            try
            {
                _logHelper.LogTrace();
                var dalrevikId = new EmbryxId(externalId);
                _logHelper.LogTrace(dalrevikId);

                // A null externalId is replaced by the parsed id's string form, and the lookups,
                // events and stored record then use that string.
                externalId ??= dalrevikId.ToString();
                
                if (dalrevikId.IsNetworkDevice())
                {
                    _logHelper.LogTrace();
                   
                    var networkDevice = _networkDeviceRepository.GetByExternalId(externalId);

                    FirmwareUpdateProgress firmwareUpdateProgress;
                    
                    // A value of exactly 100 counts as done, whatever newStatus says. The status
                    // becomes Complete and updateTimestamp also fills the third timestamp. For
                    // example, progress 100 reported with newStatus InProgress is still stored as
                    // Complete.
                    if (progress == 100)
                    {
                        firmwareUpdateProgress = new FirmwareUpdateProgress(version, progress, updateTimestamp,
                            updateTimestamp, updateTimestamp, EmbryxEnums.FirmwareUpdateStatus.Complete);
                        
                        _domainEventCollector.Collect(new List<IDomainEvent>
                        {
                            new DeviceFirmwareUpdateCompletedEvent(networkDevice.DeviceId, externalId, firmwareUpdateProgress!)
                        });
                    }
                    else
                    {
                        // For any other progress value, newStatus is kept as reported and the
                        // third timestamp is left null.
                        firmwareUpdateProgress = new FirmwareUpdateProgress(version, progress, updateTimestamp,
                            updateTimestamp, null, newStatus);

                        _domainEventCollector.Collect(new List<IDomainEvent>
                        {
                            new FirmwareUpdateProgressReportedEvent(networkDevice.DeviceId, externalId, version,
                                null, firmwareUpdateProgress!)
                        });
                    }

                    // The record is stored after the event is collected, and it is keyed by the
                    // external id string rather than by the device id.
                    _firmwareInfoRepository.InsertFirmwareUpdateProgress(externalId, firmwareUpdateProgress);
                    _logHelper.LogTrace();

                }
                else if (dalrevikId.IsController())
                {
                    _logHelper.LogTrace();
                    // Every controller matching the external id gets the same progress. If none
                    // match, nothing happens and no error is logged.
                    var controllers = _controllerRepository.GetByExternalId(externalId);
                    foreach(var controller in controllers)
                    {
                        controller.RecordFirmwareProgress(version, progress, updateTimestamp);

                        _logHelper.LogTrace();
                        _controllerRepository.Update(controller);
                        _domainEventCollector.Collect(controller.GetPendingEvents());
                    }
                }
                else
                {
                    // This exception is caught by the catch below and only logged.
                    throw new TraceNetCloudException("Attempting to record progress for unsupported device with ID " + externalId);
                }
            }
            catch (Exception ex)
            {
                _logHelper.LogException("Error occurred while Firmware Update", ex);
            }
        }

    }
}
