/*
 * Loads a process tag, asks it to rename itself, and then persists it and publishes its events
 * only if the entity reports changes. Errors are written to the console and rethrown.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.ProcessTags;

public class RenameProcessTagService : IRenameProcessTagService
{
	private readonly IProcessTagRepository _processTagRepository;
	private readonly IDomainEventCollector _domainEventCollector;
	
	public RenameProcessTagService(IProcessTagRepository processTagRepository,
		IDomainEventCollector domainEventCollector)
	{
		_processTagRepository = processTagRepository;
		_domainEventCollector = domainEventCollector;
	}

	public void RenameProcessTag(Guid processTagId, string newProcessTagName)
	{
		try
		{
			var processTag = _processTagRepository.GetById(processTagId, true);
			processTag.Rename(newProcessTagName);
			// The entity decides whether the new name counts as a change. When HasChanges is
			// false, neither Update nor event collection runs.
			if (!processTag.HasChanges)
			{
				return;
			}

			_processTagRepository.Update(processTag);
			_domainEventCollector.Collect(processTag.GetPendingEvents());
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
			throw;
		}
	}
}
