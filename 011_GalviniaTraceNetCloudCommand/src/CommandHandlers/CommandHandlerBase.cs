/*
 * Wraps each command handled by a subclass in trace logging and uniform error handling, without a
 * unit of work. Handle logs, calls the subclass's HandleInternal, then publishes queued Embryx
 * messages through the injected publisher. The two TraceNetCloud exception types pass through
 * unchanged, and any other exception is wrapped in a TraceNetCloudException that carries the
 * command name.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers
{
    public abstract class CommandHandlerBase<T> : ICommandHandler<T> where T : ICommand
    {
        private readonly ILogHelper _logHelper;
        private readonly IEmbryxMessagePublisher _embryxMessagePublisher;

        /// <summary>
        /// Computed once per instance from the command type's name via ToSentence. It prefixes
        /// every trace line and the failure message.
        /// </summary>
        private readonly string _commandName = typeof(T).Name.ToSentence();


        protected CommandHandlerBase(ILogHelper logHelper, IEmbryxMessagePublisher embryxMessagePublisher)
        {
            _logHelper = logHelper;
            _embryxMessagePublisher = embryxMessagePublisher;
        }

        /// <summary>
        /// Handles the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <exception cref="TraceNetCloudException"></exception>
        public void Handle(T command)
        {
            try
            {
                _logHelper.LogTrace($"{_commandName}: Executing Command");

                HandleInternal(command);

                _logHelper.LogTrace($"{_commandName}: Command execution completed without error");
                // Runs only after HandleInternal returns normally, so a failed command publishes
                // nothing. A failure while publishing is caught by the blocks below like any other
                // error.
                ExecutePostCommandOps();
            }
            catch (TraceNetCloudException)
            {
                throw;
            }
            catch (TraceNetCloudValidationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Example: an InvalidOperationException from HandleInternal is rethrown here as a
                // TraceNetCloudException. Its message is the command name followed by ': Command
                // Failed', and the original is kept as the inner exception.
                throw new TraceNetCloudException($"{_commandName}: Command Failed", ex);
            }
        }

        /// <summary>
        /// Executes the post commit operations.
        /// </summary>
        private void ExecutePostCommandOps()
        {
            _logHelper.LogTrace($"{_commandName} Post-Commit: Publishing Embryx Messages");
            _embryxMessagePublisher.PublishMessages();
            _logHelper.LogTrace($"{_commandName} Post-Commit: Messages Published");
        }

        /// <summary>
        /// Handles specific domain logic on a provided strongly typed command in the child class.
        /// </summary>
        /// <param name="command">The command.</param>
        protected abstract void HandleInternal(T command);
    }
}
