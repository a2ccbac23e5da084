/*
 * Bundles the logger, unit-of-work factory, event and message publishers, exception interceptors
 * and settings provider that a transacted command handler needs. A handler can then take this one
 * object instead of each service separately.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers;

/// <summary>
/// Every member is get-only, so consumers read the services and cannot swap them.
/// </summary>
public interface ITransactedCommandHandlerDependencies
{
    ILogHelper LogHelper { get; }
    IUnitOfWorkFactory UnitOfWorkFactory { get; }
    IPreCommitDomainEventPublisher PreCommitDomainEventPublisher { get; }
    IPostCommitDomainEventPublisher PostCommitDomainEventPublisher { get; }
    IEmbryxMessagePublisher EmbryxMessagePublisher { get; }
    IDomainEventAuditPublisher DomainEventAuditPublisher { get; }
    IInterceptTraceNetCloudValidationException InterceptTraceNetCloudValidationException { get; }
    IInterceptTraceNetCloudException InterceptTraceNetCloudException { get; }
    IInterceptCommandException InterceptCommandException { get; }
    IGenesisServerSettingsProvider GenesisServerSettingsProvider { get; }
}
