/*
 * Returns firmware files by passing the request straight to the injected file repository. The
 * query object carries no data and is ignored, so each call returns whatever list the repository
 * gives back.
 */
using System.Collections.Generic;
using System.IO;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Firmware.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Firmware
{
    public class GetFirmwareFilesQueryHandler : IQueryHandler<GetFirmwareFilesQuery, List<FileInfo>>
    {
        private readonly IFileRepository _fileRepository;

        public GetFirmwareFilesQueryHandler(IFileRepository fileRepository)
        {
            _fileRepository = fileRepository;
        }

        public List<FileInfo> Handle(GetFirmwareFilesQuery query)
        {
            // The returned list comes from the repository; this handler neither filters nor copies
            // it.
            return _fileRepository.GetFirmwareFiles();
        }
    }
}
