/*
 * Renames an ISO. It loads the entity and throws if it is missing, then lets the entity apply the
 * new name. The repository is written and pending events are collected only when the entity
 * reports changes. Exceptions are written to the console and rethrown.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Core.Exceptions;
namespace Galvinia.TraceNetCloud.Domain.Services.Isos;

public class UpdateIsoService : IUpdateIsoService
{
    private readonly IIsoRepository _isoRepository;
    private readonly IDomainEventCollector _domainEventCollector;
    
    public UpdateIsoService(IIsoRepository isoRepository, IDomainEventCollector domainEventCollector)
    {
        _isoRepository = isoRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void UpdateIso(long isoId, string isoName)
    {
        try
        {
            var iso = _isoRepository.GetIso(isoId);
            if (iso == null)
            {
                throw new TraceNetCloudException("Could not find the iso to update");
            }

            iso!.UpdateIso(isoId, isoName);
            // If the entity reports no changes, nothing is saved and no events are collected.
            if (iso.HasChanges)
            {
                _isoRepository.Update(iso);
                _domainEventCollector.Collect(iso.GetPendingEvents());
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }
}
