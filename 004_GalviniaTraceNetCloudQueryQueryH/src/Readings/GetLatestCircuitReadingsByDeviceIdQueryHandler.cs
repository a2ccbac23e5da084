/*
 * Returns the latest live readings of one circuit as display-ready objects. Handle runs one query
 * joining LiveReading to the circuit details view and takes the controller type from the first
 * row. It keeps only rows whose reading type parses and supports that controller type, and formats
 * each through its reading metadata. It then hands the list, with the device id, to the unit
 * conversion service before returning it.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Services;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings;

public class GetLatestCircuitReadingsByDeviceIdQueryHandler : IQueryHandler<GetLatestCircuitReadingsByDeviceIdQuery, List<CircuitReadingObject>>
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly IUnitConversionService _unitConversionService;

    private const string _sql = @"
            SELECT ControllerType, ReadingType, Value, Unit, OccurredAt, DeviceIndex
            FROM dbo.LiveReading JOIN dbo.vwCircuitDetails ON LiveReading.DeviceId = vwCircuitDetails.CircuitId
            WHERE DeviceId = @deviceId";

    public GetLatestCircuitReadingsByDeviceIdQueryHandler(IConnectionStringProvider connectionStringProvider, 
        IUnitConversionService unitConversionService)
    {
        _connectionStringProvider = connectionStringProvider;
        _unitConversionService = unitConversionService;
    }

    public List<CircuitReadingObject> Handle(GetLatestCircuitReadingsByDeviceIdQuery query)
    {
        var readingObjects = new List<CircuitReadingObject>();

        using (var sqlConnection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
        {
            // buffered: true loads every row into memory, so FirstOrDefault and the foreach below
            // read the same rows with one query.
            var result = sqlConnection.Query<ReadingRecord>(_sql, new { deviceId = query.DeviceId }, buffered: true);
            
            // All rows share the first row's controller type. With no rows, or a name that is not
            // an exact case-sensitive DeviceType member, AllDevices is used.
            var controllerType = Dalrevik.Enumerations.DeviceType.AllDevices;
            if (Enum.TryParse(typeof(Dalrevik.Enumerations.DeviceType), 
                    result.FirstOrDefault()?.ControllerType,
                    false, out var controllertype))
            {
                controllerType = (Dalrevik.Enumerations.DeviceType)controllertype;
            }

            foreach (var (ControllerType, ReadingType, Value, Unit, OccurredAt, DeviceIndex) in result)
            {
                // Rows whose ReadingType text is not an exact EmbryxReadingType name, or that the
                // controller type does not support, are dropped without error.
                if (Enum.TryParse(typeof(Dalrevik.Enumerations.Readings.EmbryxReadingType), ReadingType, false, out var readingType))
                {
                    if (((Dalrevik.Enumerations.Readings.EmbryxReadingType)readingType).SupportsDevice(controllerType))
                    {
                        var EmbryxReadingMetadata = ((Dalrevik.Enumerations.Readings.EmbryxReadingType)readingType).EmbryxReadingMetadata();
                        // The reading type's metadata turns the raw double into display text, and
                        // the unit string is mapped to its display form.
                        string convertedValue = EmbryxReadingMetadata.FromReading(Value);
                        CircuitReadingObject item = new CircuitReadingObject()
                        {
                            ReadingType = ReadingType,
                            ReadingCategory = EmbryxReadingMetadata.Category.ToString(),
                            DisplayName = EmbryxReadingMetadata.DisplayName,
                            DisplayOrder = EmbryxReadingMetadata.DisplayOrder,
                            Value = convertedValue,
                            Unit = Unit.ToDisplayUnit(),
                            OccurredAt = OccurredAt,
                            DeviceIndex = DeviceIndex,
                        };

                        readingObjects.Add(item);
                    }
                }
            }
        }

        // Conversion runs after the connection is closed and sees only the readings that were
        // kept.
        _unitConversionService.PerformConversion(readingObjects, query.DeviceId);

        return readingObjects;
    }

    /// <summary>
    /// Dapper builds each record through this positional constructor, matching the column names in
    /// _sql to the parameter names, and the foreach deconstructs it in the same order.
    /// </summary>
    public record ReadingRecord(string ControllerType, string ReadingType, double Value, string Unit, DateTimeOffset OccurredAt, byte DeviceIndex);
}
