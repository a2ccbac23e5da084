/*
 * Runs each command through a fixed pipeline around a unit of work. Inside a using block, Handle
 * creates the unit of work, calls the subclass's HandleInternal, publishes pre-commit domain
 * events and commits. After the block it publishes the domain event audit, then post-commit events
 * and Embryx messages. All services come from one ITransactedCommandHandlerDependencies object,
 * and app settings are read once at construction. Before rethrowing, exceptions are reported to an
 * interceptor along with the REST URL.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.Util.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers
{
    public abstract class TransactedCommandHandlerBase<T> : ICommandHandler<T> where T : ICommand
    {
        private readonly ITransactedCommandHandlerDependencies _dependencies;
        /// <summary>
        /// Read once in the constructor. Only RestUrl is used, to pass to the exception
        /// interceptors.
        /// </summary>
        private readonly IAppSettings _appSettings;

        /// <summary>
        /// Computed once per instance from the command type name via ToSentence. It prefixes every
        /// trace line and the failure message.
        /// </summary>
        private readonly string _commandName = typeof(T).Name.ToSentence();

        protected TransactedCommandHandlerBase(ITransactedCommandHandlerDependencies dependencies)
        {
            _dependencies = dependencies;
            _appSettings = _dependencies.GenesisServerSettingsProvider.GetAppSettings();
        }

        /// <summary>
        /// Handles the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <exception cref="TraceNetCloudException"></exception>
        public void Handle(T command)
        {
            _dependencies.LogHelper.LogTrace($"{_commandName}: Handling Command");
            try
            {
                _dependencies.LogHelper.LogTrace($"{_commandName}: Creating Unit of Work");
                // The unit of work is disposed when this block ends, whether or not Commit was
                // reached. If HandleInternal or pre-commit publishing throws, Commit is never
                // called.
                using (var uow = _dependencies.UnitOfWorkFactory.Create())
                {
                    _dependencies.LogHelper.LogTrace($"{_commandName}: Executing Command");
                    HandleInternal(command);
                    _dependencies.LogHelper.LogTrace($"{_commandName}: Command execution completed without error");

                    _dependencies.LogHelper.LogTrace($"{_commandName}: Executing Pre-Commit operations");
                    // Runs before Commit, so a failure in any pre-commit event handler stops the
                    // transaction from being committed.
                    ExecutePreCommit();
                    _dependencies.LogHelper.LogTrace($"{_commandName}: Pre-Commit operations complete");

                    _dependencies.LogHelper.LogTrace($"{_commandName}: Committing Transaction");
                    uow.Commit();
                    _dependencies.LogHelper.LogTrace($"{_commandName}: Transaction Committed");
                }

                _dependencies.LogHelper.LogTrace($"{_commandName}: Executing Domain Events Audit");
                // Audit and post-commit publishing sit outside the using block, so they run only
                // after a successful Commit. If either throws, the commit has already happened.
                ExecuteEventAuditCommit();
                _dependencies.LogHelper.LogTrace($"{_commandName}: Domain Events Audit Complete");

                _dependencies.LogHelper.LogTrace($"{_commandName}: Executing Post-Commit operations");
                ExecutePostCommit();
                _dependencies.LogHelper.LogTrace($"{_commandName}: Post-Commit operations complete");
            }
            catch (TraceNetCloudException)
            {
                // Passed on unchanged and not reported to any interceptor.
                throw;
            }
            catch (TraceNetCloudValidationException ex)
            {
                // Validation failures go to their own interceptor and are then rethrown as they
                // are, so callers still see the original validation exception.
                _dependencies.InterceptTraceNetCloudValidationException.InterceptException(ex, _appSettings.RestUrl);
                throw;
            }
            catch (Exception ex)
            {
                _dependencies.InterceptCommandException.InterceptException(ex, _appSettings.RestUrl);
                // Example: an InvalidOperationException with message 'x' becomes a
                // TraceNetCloudException. Its message is the command name followed by ': Command
                // Failed, x', and the original is kept as the inner exception.
                throw new TraceNetCloudException($"{_commandName}: Command Failed, {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Executes the pre commit operations and the internal pre commit publishing of domain events.
        /// </summary>
        private void ExecutePreCommit()
        {
            _dependencies.LogHelper.LogTrace($"{_commandName} Pre-Commit: Executing Event Handlers");
            _dependencies.PreCommitDomainEventPublisher.PublishEvents();
            _dependencies.LogHelper.LogTrace($"{_commandName} Pre-Commit: Events Published");
        }

        /// <summary>
        /// Publishes the domain events audit.
        /// </summary>
        private void ExecuteEventAuditCommit()
        {
            _dependencies.DomainEventAuditPublisher.PublishEvents();
        }

        /// <summary>
        /// Executes the post commit operations.
        /// </summary>
        private void ExecutePostCommit()
        {
            _dependencies.LogHelper.LogTrace($"{_commandName} Post-Commit: Executing Event Handlers");
            // Domain event handlers are published before Embryx messages, so an exception from the
            // first step means the messages are not published.
            _dependencies.PostCommitDomainEventPublisher.PublishEvents();
            _dependencies.LogHelper.LogTrace($"{_commandName} Post-Commit: Events Published");

            _dependencies.LogHelper.LogTrace($"{_commandName} Post-Commit: Publishing Embryx Messages");
            _dependencies.EmbryxMessagePublisher.PublishMessages();
            _dependencies.LogHelper.LogTrace($"{_commandName} Post-Commit: Messages Published");
        }

        /// <summary>
        /// Handles specific domain logic on a provided strongly typed command in the child class.
        /// </summary>
        /// <param name="command">The command.</param>
        protected abstract void HandleInternal(T command);
    }
}
