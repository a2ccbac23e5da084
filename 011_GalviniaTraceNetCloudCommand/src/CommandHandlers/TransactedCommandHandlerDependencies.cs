/*
 * Bundles the ten services TransactedCommandHandlerBase needs into one injectable object. A
 * derived handler's constructor then takes its own services plus this single parameter. The
 * constructor stores each argument as given in a get-only property, and nothing is built or
 * resolved here.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers
{
    /// <summary>
    /// Container for all injected dependencies TransactedCommandHandlerBase requires for commands.
    ///
    /// This was created to prevent children of TransactedCommandHandlerBase to have to pass in all dependencies just to to satsify TransactedCommandHandlerBase dependencies.
    /// </summary>
    public class TransactedCommandHandlerDependencies : ITransactedCommandHandlerDependencies
    {
        /// <summary>
        /// Each parameter maps one-to-one to the property of the same name. The values cannot
        /// change after construction because the properties have no setters.
        /// </summary>
        public TransactedCommandHandlerDependencies(
            ILogHelper logHelper,
            IUnitOfWorkFactory unitOfWorkFactory,
            IPreCommitDomainEventPublisher preCommitDomainEventPublisher,
            IPostCommitDomainEventPublisher postCommitDomainEventPublisher,
            IEmbryxMessagePublisher embryxMessagePublisher,
            IDomainEventAuditPublisher domainEventAuditPublisher,
            IInterceptTraceNetCloudValidationException interceptTraceNetCloudValidationException,
            IInterceptTraceNetCloudException interceptTraceNetCloudException,
            IInterceptCommandException interceptCommandException,
            IGenesisServerSettingsProvider genesisServerSettingsProvider
            )
        {
            LogHelper = logHelper;
            UnitOfWorkFactory = unitOfWorkFactory;
            PreCommitDomainEventPublisher = preCommitDomainEventPublisher;
            PostCommitDomainEventPublisher = postCommitDomainEventPublisher;
            EmbryxMessagePublisher = embryxMessagePublisher;
            DomainEventAuditPublisher = domainEventAuditPublisher;
            InterceptTraceNetCloudValidationException = interceptTraceNetCloudValidationException;
            InterceptTraceNetCloudException = interceptTraceNetCloudException;
            InterceptCommandException = interceptCommandException;
            GenesisServerSettingsProvider = genesisServerSettingsProvider;

        }

        /// <summary>
        /// The base class uses this log helper for its trace lines. Derived handlers read the same
        /// instance from here for their own log lines.
        /// </summary>
        public ILogHelper LogHelper { get; }

        /// <summary>
        /// Asked for a new unit of work on every Handle call of TransactedCommandHandlerBase.
        /// </summary>
        public IUnitOfWorkFactory UnitOfWorkFactory { get; }

        public IPreCommitDomainEventPublisher PreCommitDomainEventPublisher { get; }

        public IPostCommitDomainEventPublisher PostCommitDomainEventPublisher { get; }

        public IEmbryxMessagePublisher EmbryxMessagePublisher { get; }

        /// <summary>
        /// Published after the commit, before the post-commit event publisher, in the order set by
        /// TransactedCommandHandlerBase.
        /// </summary>
        public IDomainEventAuditPublisher DomainEventAuditPublisher { get; }
        public IInterceptTraceNetCloudValidationException InterceptTraceNetCloudValidationException { get; }
        public IInterceptTraceNetCloudException InterceptTraceNetCloudException { get; }
        public IInterceptCommandException InterceptCommandException { get; }

        /// <summary>
        /// TransactedCommandHandlerBase calls GetAppSettings on it once, in its constructor.
        /// </summary>
        public IGenesisServerSettingsProvider GenesisServerSettingsProvider { get; }
    }
}
