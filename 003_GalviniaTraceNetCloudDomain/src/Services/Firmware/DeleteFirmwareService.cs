/*
 * Removes an uploaded firmware image. It deletes the info record, then the stored file, and last
 * collects a FirmwareDeletedEvent that carries the removed record.
 */
using System;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware
{
    public class DeleteFirmwareService : IDeleteFirmwareService
    {
        private readonly IFirmwareInfoRepository _firmwareInfoRepository;
        private readonly IFileRepository _fileRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public DeleteFirmwareService(IFirmwareInfoRepository firmwareInfoRepository, IFileRepository fileRepository, IDomainEventCollector domainEventCollector)
        {
            _firmwareInfoRepository = firmwareInfoRepository;
            _fileRepository = fileRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void DeleteFirmware(Guid firmwareId)
        {
            FirmwareInfo? firmware = _firmwareInfoRepository.GetById(firmwareId);
            // An unknown id does nothing: nothing is deleted and no event is raised.
            if (firmware == null)
            {
                return;
            }

            _firmwareInfoRepository.Delete(firmwareId);
            // The file name is read from the record loaded above, which was fetched before the
            // record was deleted.
            _fileRepository.Delete(firmware.FileName);
            // The event carries the entity loaded before both deletions, so handlers still get its
            // data even though the record and the file are gone.
            _domainEventCollector.Collect(new FirmwareDeletedEvent(firmware));
        }
    }
}
