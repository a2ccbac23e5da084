/*
 * Gives health monitors derived from it a shared shell. RunHealthCheck calls the subclass's
 * RunHealthCheckInternal and logs any exception instead of passing it on. RecordSystemAlertState
 * turns one check result into an AddSystemAlertStateCommand stamped with the current UTC time, and
 * hands it to a handler resolved from a new dependency-injection scope.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemAlerts.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.HealthMonitor.Definitions;

namespace Galvinia.TraceNetCloud.HealthMonitor
{
    public abstract class HealthMonitorBase : IHealthMonitorService
    {
        private readonly ILogHelper _logHelper;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        /// <summary>
        /// Holds the same factory as the private field, so subclasses and outside callers reach the
        /// same source of scopes.
        /// </summary>
        public IServiceScopeFactory ServiceScopeFactory { get; }

        protected HealthMonitorBase(ILogHelper logHelper, IServiceScopeFactory _serviceScopeFactory)
        {
            _logHelper = logHelper;
            this._serviceScopeFactory = _serviceScopeFactory;
            ServiceScopeFactory = this._serviceScopeFactory;
        }

        public async Task RunHealthCheck()
        {
            try
            {
                await RunHealthCheckInternal();
            }
            catch (Exception e)
            {
                _logHelper.LogException($"An exception occurred while attempting to monitor Windows Services", e);
            }
        }

        protected abstract Task RunHealthCheckInternal();


        protected virtual void RecordSystemAlertState(string associatedItem, SystemAlertType alertType, SystemAlertState alertState, SystemAlertSeverity alertSeverity)
        {
            // Declared before the try so the catch can put the command text in the log. It is
            // still null if scope creation or handler resolution fails first.
            AddSystemAlertStateCommand? cmd = null;
            try
            {
                // Create a new scope to resolve scoped services
                using var scope = _serviceScopeFactory.CreateScope();
                // The handler is resolved from this per-call scope, so its scoped dependencies are
                // created for this one alert and disposed when the method returns.
                var commandHandler = scope.ServiceProvider.GetRequiredService<ICommandHandler<AddSystemAlertStateCommand>>();

                cmd = new AddSystemAlertStateCommand(
                    associatedItem,
                    alertType,
                    alertState,
                    alertSeverity,
                    DateTimeOffset.UtcNow);

                commandHandler.Handle(cmd);
            }
            catch (Exception exception)
            {
                _logHelper.LogException(
                    $"An exception occurred while attempting to log a System Alert Status.{Environment.NewLine}{cmd}",
                    exception);
            }
        }

    }
}
