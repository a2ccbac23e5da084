/*
 * Keeps process tags in the Entity Framework context that is current for each call, and maps
 * between the tracked ProcessTagEF rows and the ProcessTag domain object both ways. Removal is a
 * soft delete: Delete stamps TerminateDate, and the lookups GetById, GetByName, GetAll and
 * GetOrCreate skip rows whose TerminateDate is set, so terminated tags drop out of those lookups
 * while their rows stay. Every write saves at once, so GetOrCreate can return a newly inserted tag
 * that later queries already see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class ProcessTagRepository : IProcessTagRepository
    {
        private readonly IEfContextProvider _contextProvider;
        private readonly IUserProvider _userProvider;
        /// <summary>
        /// Supplies the id for tags that GetOrCreate makes, and no other method here uses it.
        /// </summary>
        private readonly IIdentityGenerationService _identityGenerationService;

        public ProcessTagRepository(IEfContextProvider contextProvider, IUserProvider userProvider, IIdentityGenerationService identityGenerationService)
        {
            _contextProvider = contextProvider;
            _userProvider = userProvider;
            _identityGenerationService = identityGenerationService;
        }

        public void Insert(ProcessTag newProcessTag)
        {
            // Only the id and name are copied to the row, and the save happens here, so each
            // insert is its own database round trip.
            var db = _contextProvider.CurrentContext;

            var processTagEf = new ProcessTagEF()
            {
                ProcessTagId = newProcessTag.ProcessTagId,
                Name = newProcessTag.Name
            };

            db.ProcessTag.Add(processTagEf);
            db.SaveChanges();
        }

        public ProcessTag GetById(Guid processTagId, bool loadChildren)
        {
            var processTag = _contextProvider.CurrentContext.ProcessTag
                .FirstOrDefault(i => i.ProcessTagId == processTagId && i.TerminateDate == null);

            return processTag != null ? new ProcessTag(processTag.ProcessTagId, processTag.Name) : null;
        }

        public ProcessTag GetByName(string processTagName)
        {
            // SingleOrDefault throws if two active tags share this name, whereas GetOrCreate takes
            // the first match.
            var processTag = _contextProvider.CurrentContext.ProcessTag
                .SingleOrDefault(i => i.Name.Equals(processTagName) && i.TerminateDate == null);

            return processTag != null ? new ProcessTag(processTag.ProcessTagId, processTag.Name) : null;
        }

        public void Update(ProcessTag processTag)
        {
            if (processTag == null)
            {
                throw new ArgumentNullException(nameof(processTag));
            }

            // A tag with no pending changes returns without a query or a save.
            if (! processTag.HasChanges)
            {
                return;
            }

            var db = _contextProvider.CurrentContext;

            // Single throws InvalidOperationException when no row has this id, and this lookup
            // does not check TerminateDate.
            var processTagEf = db.ProcessTag.Single(s => s.ProcessTagId.Equals(processTag.ProcessTagId));

            processTagEf.Name = processTag.Name;

            // Setting Modified flags every property as changed, so the save writes all mapped
            // columns, not only Name.
            db.Entry(processTagEf).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
            db.SaveChanges();
        }

        public bool Delete(Guid processTagId)
        {
            var db = _contextProvider.CurrentContext;

            var processTagEf = db.ProcessTag.SingleOrDefault(i => i.ProcessTagId == processTagId);

            // Any circuit still pointing at the tag blocks the delete, so a tag is never
            // terminated while a circuit uses it.
            var foundCircuits = db.Circuit.Any(o => o.ProcessTagId == processTagId);

            // A missing tag and a tag in use both give false, and the caller cannot tell the two
            // cases apart.
            if (processTagEf == null || foundCircuits)
            {
                return false;
            }

            processTagEf.TerminateDate = DateTimeOffset.UtcNow;
            db.Entry(processTagEf).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
            db.SaveChanges();

            return true;
        }

        public IEnumerable<ProcessTag> GetAll()
        {
            // The result is a deferred query: rows are read and projected only when it is
            // enumerated, against the context taken at this call.
            return _contextProvider.CurrentContext.ProcessTag.Where(i => i.TerminateDate == null).Select(o => new ProcessTag(o.ProcessTagId, o.Name));
        }

        /// <summary>
        /// Loose events are not taken here; Update stores the changes from the entity's pending events.
        /// </summary>
        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            throw new NotSupportedException();
        }

        public ProcessTag GetOrCreate(string processTagName)
        {
            var processTag = _contextProvider.CurrentContext.ProcessTag.FirstOrDefault(i => i.Name.Equals(processTagName) && i.TerminateDate == null);

            if (processTag != null)
            {
                return new ProcessTag(processTag.ProcessTagId, processTag.Name);
            }

            // When no active tag has this name, a new id is generated and the tag is saved before
            // it is returned, so a second call with the same name finds the saved tag.
            var newProcessTag = ProcessTag.CreateNew(_identityGenerationService.GenerateNewGuid(), processTagName);
            Insert(newProcessTag);
            return newProcessTag;
        }
    }
}
