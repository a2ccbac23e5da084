/*
 * Starts a firmware update on Swordfish devices by handing each one the firmware version, the
 * downloaded file content and the file name. Three entry points choose the firmware either by id
 * or by version and file name, and choose either every Swordfish or a single one by id. All three
 * end in the list-based PublishFirmwareToSwordfish. A Swordfish is saved and its events collected
 * only when BeginFirmwareUpdate left pending events on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware
{
    public class PublishFirmwareService : IPublishFirmwareService
    {
        private readonly IFirmwareInfoRepository _firmwareInfoRepository;
        private readonly IFileRepository _fileRepository;
        private readonly ISwordfishRepository _swordfishRepository;
        private readonly IDomainEventCollector _domainEventCollector;
        private readonly IIdentityGenerationService _identityGenerationService;

        public PublishFirmwareService(IFirmwareInfoRepository firmwareInfoRepository, IFileRepository fileRepository,
            ISwordfishRepository swordfishRepository, IDomainEventCollector domainEventCollector, IIdentityGenerationService identityGenerationService)
        {
            _firmwareInfoRepository = firmwareInfoRepository;
            _fileRepository = fileRepository;
            _swordfishRepository = swordfishRepository;
            _domainEventCollector = domainEventCollector;
            _identityGenerationService = identityGenerationService;
        }

        public void PublishFirmware(Guid firmwareId)
        {
            List<Swordfish> swordfishes = _swordfishRepository.GetAll().ToList();

            PublishFirmwareToSwordfish(firmwareId, swordfishes);
        }

        public void PublishFirmware(string version, string fileName)
        {
            // When no record exists for the version, one is created with a new id and empty MD5
            // and SHA1 strings. An existing record is left unchanged. Either way, the file name
            // passed in, not a stored one, is what gets downloaded and sent.
            if (_firmwareInfoRepository.GetByVersion(version) == null)
            {
                Guid newFirmwareId = _identityGenerationService.GenerateNewGuid();
                _firmwareInfoRepository.Insert(new FirmwareInfo(newFirmwareId, fileName, version, string.Empty, string.Empty));
            }

            List<Swordfish> swordfishes = _swordfishRepository.GetAll().ToList();
            PublishFirmwareToSwordfish(swordfishes, version, fileName);
        }

        public void PublishFirmware(Guid firmwareId, Guid swordfishId)
        {
            // If no Swordfish comes back for the id, the loop below runs zero times and nothing is
            // published.
            List<Swordfish> swordfishes = _swordfishRepository.GetMany(new List<Guid> { swordfishId }).ToList();

            PublishFirmwareToSwordfish(firmwareId, swordfishes);
        }

        private void PublishFirmwareToSwordfish(Guid firmwareId, List<Swordfish> swordfishes)
        {
            // The firmware id is resolved to its version and file name here, so both id-based
            // overloads share the list-based path below.
            var firmware = _firmwareInfoRepository.GetById(firmwareId);

            PublishFirmwareToSwordfish(swordfishes, firmware.Version, firmware.FileName);
        }

        private void PublishFirmwareToSwordfish(List<Swordfish> swordfishes, string version, string fileName)
        {
            foreach (Swordfish swordfish in swordfishes)
            {
                // Download runs inside the loop, so with three Swordfish devices the same file is
                // fetched three times, once per device.
                swordfish.BeginFirmwareUpdate(version, _fileRepository.Download(fileName), fileName);

                // A device without pending events is neither updated in the repository nor
                // reported to the event collector.
                if (swordfish.GetPendingEvents().Any())
                {
                    _swordfishRepository.Update(swordfish);
                    _domainEventCollector.Collect(swordfish.GetPendingEvents());
                }
            }
        }
    }
}
