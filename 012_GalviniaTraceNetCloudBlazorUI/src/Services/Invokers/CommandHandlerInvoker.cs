/*
 * Runs a command through its handler inside a fresh dependency injection scope. The caller's user
 * name is copied into the scope's user provider, so the handler works under the same identity. Any
 * exception is logged to the web console and rethrown.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Invokers
{
    public class CommandHandlerInvoker<T> : ICommandHandlerInvoker<T> where T : ICommand
    {
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly IUserProvider _userProvider;
        protected IWebConsoleLogger _webConsoleLogger;

        public CommandHandlerInvoker(IServiceScopeFactory serviceScopeFactory, IUserProvider userProvider, IWebConsoleLogger webConsoleLogger)
        {
            _serviceScopeFactory = serviceScopeFactory;
            _userProvider = userProvider;
            _webConsoleLogger = webConsoleLogger;
        }

        public void Handle(T command)
        {
            try
            {
                var userName = _userProvider.GetUserName();
                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    var localUserProvider = scope.ServiceProvider.GetService<IUserProvider>();
                    // The user name is set before the handler is resolved and run, so scoped
                    // services created for the handler already see it.
                    localUserProvider.SetUserName(userName);

                    var handler = scope.ServiceProvider.GetService<ICommandHandler<T>>();
                    handler.Handle(command);
                }
            }
            catch (TraceNetCloudValidationException cloudException)
            {
                // Validation exceptions are logged and rethrown the same way as other exceptions;
                // a bare throw keeps the original stack trace.
                _webConsoleLogger.Log(cloudException);
                throw;
            }
            catch (Exception ex)
            {
                _webConsoleLogger.Log(ex);
                throw;
            }
        }
    }
}
