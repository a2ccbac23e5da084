/*
 * Runs reading events through the OPC server's own repository registrations against a throwaway
 * SQLite database, then checks the current-reading and history tables. The constructor builds one
 * service provider per test and swaps in the SQLite context factory. Each Receive opens a fresh DI
 * scope and unit of work, hands one event to IReadingRepository.ProcessEvent and commits. The
 * asserts then read through a separate OpcContext on the same connection.
 */
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.OpcServer.Data.EF;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.IoC;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.OpcServer.Domain.Events;
using Galvinia.TraceNetCloud.OpcServer.Domain.Repositories;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.OpcData;

/// <summary>
/// The OPC reading repository as the OPC server wires it (AddOpcEfRepositories), on OpcContext over
/// an in-memory SQLite database instead of SQL Server.
/// </summary>
public sealed class ReadingRepositoryTests : IDisposable
{
    private static readonly Guid DeviceId = Guid.NewGuid();
    private static readonly DateTimeOffset Start = new(2024, 3, 1, 10, 0, 0, TimeSpan.Zero);

    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own empty in-memory
    /// database and its own provider.
    /// </summary>
    private readonly SqliteOpcDatabase _database = new();
    private readonly ServiceProvider _services;

    public ReadingRepositoryTests()
    {
        var services = new ServiceCollection();
        services.AddLogHelper();
        services.AddOpcEfRepositories();
        // This comes after AddOpcEfRepositories, so it is the registration the provider resolves
        // for IOpcContextFactory, and every scope reaches the one SQLite connection.
        services.AddScoped<IOpcContextFactory>(_ => _database.ContextFactory);
        _services = services.BuildServiceProvider();
    }

    [Fact]
    public void A_reading_is_stored_as_current_and_in_history()
    {
        Receive(21.5, Start);

        using var context = NewContext();
        var current = Assert.Single(context.CurrentReadings);
        Assert.Equal(DeviceId, current.DeviceId);
        Assert.Equal((byte)EmbryxReadingType.Temperature, current.ReadingTypeId);
        // In the reading's tag the location "Area 1" becomes "Area1"; site, location, circuit and
        // reading type are joined by dots.
        Assert.Equal("Site.Area1.HT-101.Temperature", current.TagName);
        Assert.Equal(21.5, current.Value);
        Assert.Equal(21.5, Assert.Single(context.ReadingHistorian).Value);
    }

    [Fact]
    public void A_newer_reading_replaces_the_current_one_and_both_stay_in_history()
    {
        Receive(21.5, Start);
        Receive(23.0, Start.AddMinutes(1));

        using var context = NewContext();
        Assert.Equal(23.0, Assert.Single(context.CurrentReadings).Value);
        // Ordering by ReadingId puts history rows in insertion order, so 21.5 precedes 23.0, while
        // the current table holds only 23.0.
        Assert.Equal(new[] { 21.5, 23.0 }, context.ReadingHistorian.OrderBy(r => r.ReadingId).Select(r => r.Value));
    }

    private void Receive(double value, DateTimeOffset at)
    {
        using var scope = _services.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IReadingRepository>();
        using var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWorkFactory>().Create();
        // The JSON round trip fills a ReadingReceivedEvent from the anonymous object's property
        // names, the way the event would arrive serialized.
        repository.ProcessEvent(JsonConvert.DeserializeObject<ReadingReceivedEvent>(JsonConvert.SerializeObject(new
        {
            DeviceId,
            SiteName = "Site",
            LocationName = "Area 1",
            CircuitName = "HT-101",
            ReadingType = EmbryxReadingType.Temperature,
            DisplayReadingValue = value,
            DisplayReadingUnit = "°C",
            OriginalEventTimestamp = at,
        })));
        unitOfWork.Commit();
    }

    private OpcContext NewContext() => _database.NewContext();

    public void Dispose()
    {
        // The provider is disposed first, so scoped contexts it still holds go before the SQLite
        // connection, whose closing discards the in-memory database.
        _services.Dispose();
        _database.Dispose();
    }
}
