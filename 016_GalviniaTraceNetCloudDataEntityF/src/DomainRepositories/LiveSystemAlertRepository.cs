/*
 * Looks up one live system alert by its associated item and alert type through the current EF
 * context, then converts the match to a domain alert.
 */
using System;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.SystemAlerts;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    internal class LiveSystemAlertRepository : ILiveSystemAlertRepository
    {
        /// <summary>
        /// Underlying EF context provider.
        /// </summary>
        IEfContextProvider _contextProvider;

        public LiveSystemAlertRepository(IEfContextProvider contextProvider)
        {
            _contextProvider = contextProvider;
        }

        public SystemAlert GetSystemAlert(string associatedItem, SystemAlertType systemAlertType)
        {
            // The enum is compared as its member name string, so a SystemAlertType value matches
            // only rows whose stored type text equals that name exactly.
            _contextProvider.CurrentContext.LiveSystemAlert.TryGetFirst(la => la.AssociatedItem.Equals(associatedItem) && la.SystemAlertType.Equals(systemAlertType.ToString()), out LiveSystemAlertEF result);

            // If result is null, the method returns null rather than throwing.
            return result?.ToDomainEntity();
        }
    }
}
