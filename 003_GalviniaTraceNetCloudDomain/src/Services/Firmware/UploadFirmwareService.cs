/*
 * Takes an uploaded firmware file as a stream and builds a FirmwareInfo with a fresh id, a version
 * and MD5 and SHA1 hash strings. It validates that record before anything is stored. If validation
 * fails, it throws with all error messages joined by new lines and nothing is persisted. On
 * success it inserts the record, uploads the stream under the given file name, collects a
 * FirmwareUploadedEvent and returns the new id.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using FluentValidation.Results;
using ValidationResult = FluentValidation.Results.ValidationResult;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Events.Firmware;
using Galvinia.TraceNetCloud.Domain.Helpers;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;
using Galvinia.TraceNetCloud.Domain.Validation.Firmware;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware
{
    public class UploadFirmwareService : IUploadFirmwareService
    {
        private readonly IFirmwareInfoRepository _firmwareInfoRepository;
        private readonly IFirmwareFileValidationService _firmwareFileValidationService;
        private readonly IFileRepository _fileRepository;
        private readonly IDomainEventCollector _domainEventCollector;
        private readonly IIdentityGenerationService _identityGenerationService;

        public UploadFirmwareService(IFirmwareInfoRepository firmwareInfoRepository,
            IFirmwareFileValidationService firmwareFileValidationService, IFileRepository fileRepository,
            IDomainEventCollector domainEventCollector, IIdentityGenerationService identityGenerationService)
        {
            _firmwareInfoRepository = firmwareInfoRepository;
            _firmwareFileValidationService = firmwareFileValidationService;
            _fileRepository = fileRepository;
            _domainEventCollector = domainEventCollector;
            _identityGenerationService = identityGenerationService;
        }

        public Guid UploadFirmware(string filename, Stream dataStream)
        {
            Guid firmwareId = _identityGenerationService.GenerateNewGuid();
            // The stream is rewound so the version extractor reads from the start, however much
            // the caller already consumed.
            dataStream.Position = 0;
            // If no version can be extracted, the file name without its extension is used instead;
            // for example, "fw_2.bin" gives "fw_2".
            string version = FirmwareVersionExtractor.ExtractFirmwareVersion(dataStream) ?? Path.GetFileNameWithoutExtension(filename);
            // A null hash string becomes an empty string, so the record always carries two
            // non-null hash values.
            FirmwareInfo firmware = new FirmwareInfo(firmwareId, filename, version, dataStream.GetHashString(HashAlgorithmName.MD5) ?? string.Empty, dataStream.GetHashString(HashAlgorithmName.SHA1) ?? string.Empty);

            ValidationResult validationResult = _firmwareFileValidationService.ValidateFirmwareFile(firmware);

            if (!validationResult.IsValid)
            {
                throw new TraceNetCloudException(string.Join(Environment.NewLine, validationResult.Errors.Select(i => i.ErrorMessage)));
            }

            // The record is inserted before the file upload and before the event is collected, so
            // a failing upload happens after the record already exists.
            _firmwareInfoRepository.Insert(firmware);
            _fileRepository.Upload(filename, dataStream);
            _domainEventCollector.Collect(new FirmwareUploadedEvent(firmware));
            return firmwareId;
        }
    }
}
