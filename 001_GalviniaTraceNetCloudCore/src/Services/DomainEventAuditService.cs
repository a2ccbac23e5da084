/*
 * Sends each domain event to the log helper as JSON, but only when the CommitAudit setting was on
 * when the service was built. A failure in either JSON conversion or logging is swallowed, so
 * auditing cannot break the caller's work.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.Core.Services;

public class DomainEventAuditService : IDomainEventAuditService
{
    private const string MutexName = "DomainEventAuditService";
    private readonly bool CommitAudit;

    private readonly ILogHelper _logHelper;

    public DomainEventAuditService(IGenesisServerSettingsProvider genesisServerSettingsProvider, ILogHelper logHelper)
    {
        _logHelper = logHelper;
        // The setting is read once here, so a changed setting only takes effect in a new instance.
        CommitAudit = genesisServerSettingsProvider.GetAppSettings().CommitAudit;
    }

    public void Write(IDomainEvent domainEvent)
    {
        if (!CommitAudit) return;

        try
        {
            _logHelper.LogDomainEvent(domainEvent.ToJson());
        }
        catch
        {
            // Do nothing
        }
    }
}
