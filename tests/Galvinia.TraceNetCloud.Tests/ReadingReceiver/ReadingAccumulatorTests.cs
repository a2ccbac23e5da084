using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.ReadingReceiver.Caches;
using Galvinia.TraceNetCloud.ReadingReceiver.Definitions;
using Galvinia.TraceNetCloud.ReadingReceiver.IoC;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.ReadingReceiver;

/// <summary>
/// The ReadingReceiver's own accumulator, wired as its Program does, writing to a database server that
/// cannot be reached.
/// </summary>
public class ReadingAccumulatorTests
{
    [Fact]
    public void A_batch_whose_database_does_not_open_is_dropped_and_the_next_batch_is_still_tried()
    {
        var database = new UnreachableDatabase();
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        services.AddSingleton<IConnectionStringProvider>(database);
        var provider = services.BuildServiceProvider();
        provider.GetRequiredService<IGenesisServerSettingsProvider>().GetConfigSettings().ReadingReceiverSettings.ReadingCacheMaxBatchSize = 1;
        var accumulator = provider.GetRequiredService<IReadingAccumulator>();
        var reading = new ReadingDto(Guid.NewGuid(), 1, 1, "Temperature", 0, DateTimeOffset.UtcNow, 20, "degC", 2);

        accumulator.AddReading(reading);
        accumulator.AddReading(reading);

        // One read by the constructor's collation query, then one for each batch.
        Assert.True(database.WaitForReads(3));
    }

    [Fact]
    public void A_batch_still_being_filled_when_the_receiver_stops_is_written()
    {
        var database = new UnreachableDatabase();
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        services.AddSingleton<IConnectionStringProvider>(database);
        var provider = services.BuildServiceProvider();
        var settings = provider.GetRequiredService<IGenesisServerSettingsProvider>().GetConfigSettings().ReadingReceiverSettings;
        settings.ReadingCacheMaxBatchSize = 2;
        settings.ReadingCacheFlushIntervalMilliseconds = 60000;
        var accumulator = provider.GetRequiredService<IReadingAccumulator>();
        using var stop = new CancellationTokenSource();
        accumulator.SetCancellationToken(stop.Token);
        var reading = new ReadingDto(Guid.NewGuid(), 1, 1, "Temperature", 0, DateTimeOffset.UtcNow, 20, "degC", 2);

        // The constructor's collation query, then a first full batch, which shows the batch loop runs.
        accumulator.AddReading(reading);
        accumulator.AddReading(reading);
        Assert.True(database.WaitForReads(2));
        accumulator.AddReading(reading);
        Thread.Sleep(300);
        stop.Cancel();

        // The batch that was still being filled.
        Assert.True(database.WaitForReads(3));
    }
}
