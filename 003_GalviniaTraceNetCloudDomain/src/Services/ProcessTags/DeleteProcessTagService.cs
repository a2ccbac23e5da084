/*
 * Deletes a process tag by id, and records a ProcessTagDeletedEvent only when the repository
 * reports that a deletion took place.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.ProcessTags;

public class DeleteProcessTagService : IDeleteProcessTagService
{
	private readonly IProcessTagRepository _processTagRepository;
	private readonly IDomainEventCollector _domainEventCollector;
	
	public DeleteProcessTagService(IProcessTagRepository processTagRepository,
		IDomainEventCollector domainEventCollector)
	{
		_processTagRepository = processTagRepository;
		_domainEventCollector = domainEventCollector;
	}

	public void DeleteProcessTag(Guid processTagId)
	{
		// When Delete returns false, nothing is collected and the call ends silently, so a failed
		// delete leaves no event behind.
		if (_processTagRepository.Delete(processTagId))
		{
			_domainEventCollector.Collect(new ProcessTagDeletedEvent(processTagId));
		}	
	}
}
