using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Command.IoC;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.Domain.IoC;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.Util.IoC;
using Microsoft.Extensions.DependencyInjection;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// The library registrations the receiver programs make; each test adds its program's own part.
/// </summary>
public static class ReceiverServices
{
    /// <summary>
    /// A receiver's services as its Program starts them: configuration from its files, the Embryx
    /// user, then the libraries.
    /// </summary>
    public static ServiceCollection Create()
    {
        var services = new ServiceCollection();
        services.AddConfiguration();
        services.AddSingleton<IUserProvider>(new EmbryxUserProvider());
        services.AddLibraryServices();
        return services;
    }

    /// <summary>
    /// AddLogHelper .. AddQueryHandlers, in the programs' order.
    /// </summary>
    public static IServiceCollection AddLibraryServices(this IServiceCollection services)
    {
        services.AddLogHelper();
        services.AddCoreServices();
        services.AddUtilityServices();
        services.AddEntityFrameworkRepositories();
        services.AddDomainServices();
        services.AddCommandHandlers();
        services.AddQueryHandlers();
        return services;
    }
}
