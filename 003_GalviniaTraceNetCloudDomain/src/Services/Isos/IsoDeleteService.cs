/*
 * Deletes an ISO by id. It loads the ISO first and throws if none is found, then asks the
 * repository to delete it. An IsoDeletedEvent is collected only when that delete reports success.
 * The boolean result mirrors the repository outcome, and any exception is written to the console
 * and rethrown.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions;
using Galvinia.TraceNetCloud.Domain.Events.Isos;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Core.Exceptions;
namespace Galvinia.TraceNetCloud.Domain.Services.Isos;

public class IsoDeleteService : IIsoDeleteService
{
    
    private readonly IIsoRepository _isoRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public IsoDeleteService(IIsoRepository isoRepository, IDomainEventCollector domainEventCollector)
    {
        _isoRepository = isoRepository;
        _domainEventCollector = domainEventCollector;
    }

    public bool DeleteIso(long isoId)
    {
        try
        {
            var iso = _isoRepository.GetIso(isoId);
            if (iso == null)
            {
                throw new TraceNetCloudException("Could not find the iso to delete");
            }
            
            // A false result from Delete returns false and raises no event.
            if (_isoRepository.Delete(isoId))
            {
                _domainEventCollector.Collect(new IsoDeletedEvent(iso.IsoId));
                return true;
            }

            return false;
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }
}
