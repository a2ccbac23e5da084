/*
 * Creates a process tag entity from the given id and name and inserts it through the repository.
 * Only after the insert call returns does it hand the entity's pending domain events to the
 * collector.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.ProcessTags;

public class CreateProcessTagService : ICreateProcessTagService
{
	private readonly IProcessTagRepository _processTagRepository;
	private readonly IDomainEventCollector _domainEventCollector;
	
	public CreateProcessTagService(IProcessTagRepository processTagRepository,
		IDomainEventCollector domainEventCollector)
	{
		_processTagRepository = processTagRepository;
		_domainEventCollector = domainEventCollector;
	}

	public void CreateProcessTag(Guid processTagId, string processTagName)
	{
		// Any failure from creation, insert or event collection is written to the console and then
		// rethrown unchanged, so callers still see the original exception.
		try
		{
			var newProcessTag = ProcessTag.CreateNew(processTagId, processTagName);
			_processTagRepository.Insert(newProcessTag);

			_domainEventCollector.Collect(newProcessTag.GetPendingEvents());
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
			throw;
		}
	}
}
