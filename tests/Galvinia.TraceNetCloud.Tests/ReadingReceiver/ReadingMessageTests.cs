/*
 * Sends Embryx reading messages through the ReadingReceiver's registered IEmbryxMessageProcessor
 * and records what reaches the accumulator. A fixed device-id cache maps the single external id to
 * DeviceId, and a recording accumulator stands where batching to SQL would be. Each test checks
 * either the one ReadingDto the processor built or that none was built.
 */
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.ReadingReceiver.Caches;
using Galvinia.TraceNetCloud.ReadingReceiver.Definitions;
using Galvinia.TraceNetCloud.ReadingReceiver.IoC;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.ReadingReceiver;

/// <summary>
/// Readings go through the ReadingReceiver's own processors, wired as its Program does; only the
/// database-facing pieces (device ids from dbo.Device, the SQL batch writer) are doubles.
/// </summary>
public class ReadingMessageTests
{
    private const string ExternalId = "00A1B2C300000001";
    private static readonly Guid DeviceId = Guid.NewGuid();
    /// <summary>
    /// The send time is fixed in Unix milliseconds, so the message timestamp and the expected
    /// OccurredAt compare exactly.
    /// </summary>
    private static readonly DateTimeOffset SentAt = DateTimeOffset.FromUnixTimeMilliseconds(1_700_000_000_000);

    private readonly RecordingAccumulator _accumulator = new();
    private readonly IEmbryxMessageProcessor _processor;

    public ReadingMessageTests()
    {
        var services = ReceiverServices.Create();
        services.AddMessageProcessors();
        services.AddSingleton<IDeviceIdCache>(new OneDeviceIdCache());
        services.AddSingleton<IReadingAccumulator>(_accumulator);

        // The processor is resolved once per test instance from a scope that stays open for the
        // whole test.
        _processor = services.BuildServiceProvider().CreateScope().ServiceProvider
            .GetRequiredService<IEmbryxMessageProcessor>();
    }

    /// <summary>
    /// Topics are site, "circuits", external id, subject and property, then a trailing 2, which the
    /// first test reads back as DeviceIndex. The payload's value and units are the same in every
    /// test.
    /// </summary>
    private static EmbryxMessage Reading(string subjectAndProperty) => new(
        $"testsite.circuits.{ExternalId}.{subjectAndProperty}.2",
        """{ "meta": {}, "data": { "value": 55.5, "units": "degF" } }""",
        SentAt.ToUnixTimeMilliseconds());

    [Fact]
    public void A_reading_message_reaches_the_accumulator_as_a_reading()
    {
        _processor.ProcessMessage(Reading("readings.temperature"));

        var reading = Assert.Single(_accumulator.Readings);
        Assert.Equal(DeviceId, reading.DeviceId);
        // The external id's hex digits read as a number, so "00A1B2C300000001" becomes
        // 0x00A1B2C300000001.
        Assert.Equal(0x00A1B2C300000001, reading.ExternalIdNumber);
        Assert.Equal((byte)EmbryxReadingType.Temperature, reading.ReadingTypeNum);
        Assert.Equal("Temperature", reading.ReadingType);
        Assert.Equal(2, reading.DeviceIndex);
        Assert.Equal(SentAt, reading.OccurredAt);
        Assert.Equal(55.5, reading.ReadingValue);
        Assert.Equal("degF", reading.ServerUnit);
        Assert.Equal(2, reading.Unit);
    }

    [Fact]
    public void A_message_of_an_unknown_reading_type_is_left_out()
    {
        // Humidity is not a reading type the processor recognises, so nothing reaches the
        // accumulator.
        _processor.ProcessMessage(Reading("readings.humidity"));

        Assert.Empty(_accumulator.Readings);
    }

    [Fact]
    public void A_reading_name_under_another_subject_is_left_out()
    {
        // Temperature is a reading name, but under the settings subject the reading path must skip
        // it.
        _processor.ProcessMessage(Reading("settings.temperature"));

        Assert.Empty(_accumulator.Readings);
    }

    private sealed class OneDeviceIdCache : IDeviceIdCache
    {
        /// <summary>
        /// Only the test's external id has a device; any other id gets an empty list.
        /// </summary>
        public IEnumerable<Guid> GetDeviceIds(string externalId) =>
            externalId == ExternalId ? new[] { DeviceId } : Array.Empty<Guid>();

        public string GetExternalId(Guid deviceId) => deviceId == DeviceId ? ExternalId : null!;

        public void ForceRefresh() { }
    }

    private sealed class RecordingAccumulator : IReadingAccumulator
    {
        /// <summary>
        /// Keeps every reading in arrival order in place of batching them to SQL.
        /// </summary>
        public List<ReadingDto> Readings { get; } = new();

        public void SetCancellationToken(CancellationToken cancellationToken) { }

        public void AddReading(ReadingDto reading) => Readings.Add(reading);
    }
}
