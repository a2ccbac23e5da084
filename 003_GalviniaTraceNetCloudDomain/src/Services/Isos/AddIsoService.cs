/*
 * Creates an ISO record from an uploaded image. The stream goes through the file repository, and a
 * new Iso entity is built around the file name that comes back. The entity is then inserted and
 * its pending events are collected. Any failure is logged and rethrown unchanged.
 */
using System;
using System.IO;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Iso;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.Exceptions;
namespace Galvinia.TraceNetCloud.Domain.Services.Isos;

public class AddIsoService : IAddIsoService
{

    private readonly ILogHelper _logHelper;
    private readonly IIsoRepository _isoRepository;
    private readonly IFileRepository _fileRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public AddIsoService(ILogHelper logHelper, 
        IIsoRepository isoRepository,
        IFileRepository fileRepository,
        IDomainEventCollector domainEventCollector)
    {
        _logHelper = logHelper;
        _isoRepository = isoRepository;
        _fileRepository = fileRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void CreateNewIso(Guid deviceId, string isoName, string isoFilePath, Stream IsoImageStream)
    {
        try
        {
            // This is called on the file repository before Upload, so it always runs ahead of the
            // stream being written.
            _fileRepository.SetIsoFilePath();
            if (string.IsNullOrWhiteSpace(isoFilePath))
            {
                // A blank or whitespace path falls back to the ISO name: isoName "image" with path
                // "" uploads under "image".
                isoFilePath = isoName;
            }
            // The entity stores the name Upload returns, not the requested path.
            string uploadedFileName = _fileRepository.Upload(isoFilePath, IsoImageStream);
            var newIso = Iso.CreateNew(0, deviceId, isoName, uploadedFileName, string.Empty);
            _isoRepository.Insert(newIso);
            _domainEventCollector.Collect(newIso.GetPendingEvents());
        }
        catch (Exception e)
        {
            _logHelper.LogException("An error occurred while attempting to create an ISO entry.", e);
            // A bare throw keeps the original stack trace for callers.
            throw;
        }
    }
}
