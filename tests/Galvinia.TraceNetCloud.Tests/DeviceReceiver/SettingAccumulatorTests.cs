extern alias DeviceReceiver;

using DeviceReceiver::Galvinia.TraceNetCloud.DeviceReceiver.IoC;
using DeviceReceiver::Galvinia.TraceNetCloud.SettingReceiver.Caches;
using DeviceReceiver::Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.DeviceReceiver;

/// <summary>
/// The DeviceReceiver's copy of the setting accumulator (one setting a batch), wired as its Program
/// does, writing to a database server that cannot be reached.
/// </summary>
public class SettingAccumulatorTests
{
    [Fact]
    public void A_batch_whose_database_does_not_open_is_dropped_and_the_next_batch_is_still_tried()
    {
        var database = new UnreachableDatabase();
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        services.AddSingleton<IConnectionStringProvider>(database);
        var accumulator = services.BuildServiceProvider().GetRequiredService<ISettingAccumulator>();
        var setting = new SettingDto(Guid.NewGuid(), "TemperatureMaintain", "40.0", "degC", 0);

        accumulator.AddSetting(setting);
        accumulator.AddSetting(setting);

        Assert.True(database.WaitForReads(2));
    }

    [Fact]
    public void A_batch_whose_database_does_not_open_is_logged_as_an_exception()
    {
        var log = new SqlExceptionLog();
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        services.AddSingleton<IConnectionStringProvider>(new UnreachableDatabase());
        services.AddSingleton<ILogHelper>(log);
        var accumulator = services.BuildServiceProvider().GetRequiredService<ISettingAccumulator>();

        accumulator.AddSetting(new SettingDto(Guid.NewGuid(), "TemperatureMaintain", "40.0", "degC", 0));

        Assert.True(log.Logged.Wait(TimeSpan.FromSeconds(10)));
    }
}
