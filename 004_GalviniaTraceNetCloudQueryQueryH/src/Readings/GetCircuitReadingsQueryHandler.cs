/*
 * Answers a chart request for one circuit by running one batch of three SQL queries: downsampled
 * reading history, the alarm, trip and maintain setpoints that overlap the window, and the device
 * indexes that have live readings of the requested type. Handle reads the three result sets in
 * order. For temperature reading types only, it passes readings and setpoints through the
 * UpdateTemperatureUnits overloads, which call the DoTemperatureConversion overloads when the
 * site's display unit is not degC.
 */
using System.Globalization;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Views;
using Galvinia.TraceNetCloud.Query.Services;
using Unit = Galvinia.TraceNetCloud.Dalrevik.Enumerations.Unit;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings;

public class GetCircuitReadingsQueryHandler : IQueryHandler<GetCircuitReadingsQuery, CircuitReadingsView>
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly IQueryHandler<Controllers.Queries.GetControllerIdByCircuitIdQuery, Guid> _getControllerIdQueryHandler;
    private readonly IQueryHandler<Settings.Queries.GetDeviceSettingsQuery, IEnumerable<Settings.Views.DeviceSettingView>> _getDeviceSettingsQueryHandler;
    private readonly ISiteSettingsProvider _siteSettingsProvider;

    private const string Sql = @"
        ;WITH externalIds AS (
            SELECT 
                CONVERT(BIGINT, CONVERT(VARBINARY(8), '0x' + d.ExternalId, 1)) AS ExternalId, 
                d.StartDate, 
                ISNULL(d.EndDate, GETUTCDATE()) AS EndDate
            FROM dbo.Device d
            WHERE d.DeviceId = @circuitId
                AND d.StartDate < @to
                AND ISNULL(d.EndDate, GETUTCDATE()) > @from
        ),
        workingSet AS (
            SELECT 
                r.OccurredAt, 
                r.ReadingValue, 
                r.ReadingType,
                r.Unit,
                r.DeviceIndex,
                NTILE(@maxDataPoints) OVER (PARTITION BY r.DeviceIndex ORDER BY r.OccurredAt) AS GroupNum,
                ROW_NUMBER() OVER (PARTITION BY DeviceIndex ORDER BY OccurredAt ASC) AS FirstEntry,
                ROW_NUMBER() OVER (PARTITION BY DeviceIndex ORDER BY OccurredAt DESC) AS LastEntry
            FROM dbo.ReadingHistory r
            JOIN externalIds ids 
                ON ids.ExternalId = r.ExternalId 
                AND r.OccurredAt BETWEEN ids.StartDate AND ids.EndDate
            WHERE 
                r.DeviceIndex = @deviceIndex 
                AND r.ReadingType = @readingType 
                AND r.OccurredAt > @from
                AND r.OccurredAt < @to
                AND (@lowerBound IS NULL OR r.ReadingValue >= @lowerBound)
                AND (@upperBound IS NULL OR r.ReadingValue <= @upperBound)
        ),
        rankedValues AS (
            SELECT 
                OccurredAt, 
                ReadingValue, 
                ReadingType,
                Unit,
                DeviceIndex,
                GroupNum,
                ROW_NUMBER() OVER (PARTITION BY DeviceIndex, GroupNum ORDER BY ReadingValue ASC, OccurredAt DESC) AS RankAsc,
                ROW_NUMBER() OVER (PARTITION BY DeviceIndex, GroupNum ORDER BY ReadingValue DESC, OccurredAt DESC) AS RankDesc,
                FirstEntry,
                LastEntry
            FROM workingSet
        )
        SELECT 
            OccurredAt AS [DateTime],
            Unit AS [Units],
            ReadingValue AS [Value],
            ReadingType,
            DeviceIndex
        FROM rankedValues
        WHERE RankAsc = 1 OR RankDesc = 1 OR FirstEntry = 1 OR LastEntry = 1
        ORDER BY DeviceIndex, [DateTime], [Value];

        SELECT ds.[SettingType]
              ,ds.[SettingUnit] AS [SetpointUnits]
              ,ds.[CurrentValue] AS [SetPointValue]
              ,ds.StartDate AS [StartDate]
              ,ds.[EndDate] AS [EndDate]
              ,ds.[DeviceIndex]
			  ,circuit.CircuitId AS [CircuitId]
			  ,controller.Name AS [ControllerName]
			  ,controller.ControllerId AS [ControllerId]
		FROM [dbo].[DeviceSetting] ds
		  JOIN dbo.Circuit circuit ON DeviceId = circuit.CircuitId
		  JOIN dbo.Controller controller ON circuit.ControllerId = controller.ControllerId
        WHERE DeviceId = @circuitId 
			AND SettingType IN 
                (
                    'TemperatureHighTrip',
                    'TemperatureHighAlarm', 
                    'TemperatureMaintain', 
                    'TemperatureLowAlarm', 
                    'CurrentHighTrip',
                    'CurrentHighAlarm',
                    'CurrentLowAlarm',
                    'GroundCurrentHighTrip',
                    'GroundCurrentHighAlarm'
                )
			AND (ISNULL(EndDate, GETUTCDATE()) BETWEEN @from AND @TO
				OR StartDate BETWEEN @from AND @TO
				OR (StartDate < @from AND (ISNULL(EndDate, GETUTCDATE()) > @to)))
			AND ds.DeviceIndex = 0
			ORDER BY SettingType, StartDate;

		SELECT DISTINCT lr.DeviceIndex
        FROM LiveReading lr
        WHERE lr.DeviceId = @circuitId AND lr.ReadingType = @readingTypeName
        ";

    public GetCircuitReadingsQueryHandler(
        IConnectionStringProvider connectionStringProvider, 
        IQueryHandler<Controllers.Queries.GetControllerIdByCircuitIdQuery, Guid> getControllerIdQueryHandler, 
        IQueryHandler<Settings.Queries.GetDeviceSettingsQuery,
            IEnumerable<Settings.Views.DeviceSettingView>> getDeviceSettingsQueryHandler, 
        ISiteSettingsProvider siteSettingsProvider)
    {
        _connectionStringProvider = connectionStringProvider;
        _getControllerIdQueryHandler = getControllerIdQueryHandler;
        _getDeviceSettingsQueryHandler = getDeviceSettingsQueryHandler;
        _siteSettingsProvider = siteSettingsProvider;
    }

    public CircuitReadingsView Handle(GetCircuitReadingsQuery query)
    {
        // The connection is disposed when Handle returns. Dapper's Read buffers each result set by
        // default, so the later Select projections work on memory, not the database.
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        // A missing StartTime becomes three months before now and a missing EndTime becomes now,
        // both in UTC. ReadingType is sent as its integer for ReadingHistory and as its name for
        // LiveReading. A null bound disables that filter.
        var parameters = new 
        {
            circuitId = query.CircuitId, 
            readingType = (int)query.ReadingType, 
            readingTypeName = query.ReadingType.ToString(), 
            from = query.StartTime?.ToUniversalTime() ?? DateTimeOffset.UtcNow.AddMonths(-3), 
            to = query.EndTime?.ToUniversalTime() ?? DateTimeOffset.UtcNow,
            deviceIndex = query.DeviceIndex,
            maxDataPoints = query.MaxDataPoints,
            lowerBound = query.LowerBound,
            upperBound = query.UpperBound,
        };

        // commandTimeout is in seconds, so the batch may run up to five minutes. Each Read
        // consumes the next result set, so the Read calls must keep the order of the SELECT
        // statements.
        var multi = connection.QueryMultiple(Sql, parameters, commandTimeout: 300);
        IEnumerable<TimeValueViewItem> temperatureHistory = multi.Read<TimeValueViewItem>();
        // Setpoints come from the nine listed setting types whose period ends inside the window,
        // starts inside it or spans it, always at DeviceIndex 0 whatever index was queried,
        // ordered by SettingType then StartDate.
        IEnumerable<SetpointValueViewItem> setPointTempHistory = multi.Read<SetpointValueViewItem>();
        IEnumerable<int> availableDeviceIndexes = multi.Read<int>();

        // The match is case-insensitive on the enum name; every other type and its setpoints are
        // returned as read.
        if (query.ReadingType.ToString().Contains("Temperature", StringComparison.InvariantCultureIgnoreCase))
        {
            temperatureHistory = UpdateTemperatureUnits(temperatureHistory);
            setPointTempHistory = UpdateTemperatureUnits(setPointTempHistory);
        }

        return new CircuitReadingsView(temperatureHistory, setPointTempHistory, query.CircuitId, query.DeviceIndex, availableDeviceIndexes);
    }

    /// <summary>
    /// When the display setting is degC the readings come back untouched. Otherwise the setting's
    /// name is looked up in Units.UnitsStringToValue to get the target Unit.
    /// </summary>
    private IEnumerable<TimeValueViewItem> UpdateTemperatureUnits(IEnumerable<TimeValueViewItem> readings)
    {
        var temperatureUnitDisplay = _siteSettingsProvider.TemperatureUnitDisplay;
        if (temperatureUnitDisplay != Dalrevik.Enumerations.Settings.Values.TemperatureUnitSetting.degC)
        {
            // Select is lazy, so conversion runs each time the returned sequence is enumerated.
            return readings.Select(reading => DoTemperatureConversion(
                (Unit)(int)Units.UnitsStringToValue[temperatureUnitDisplay.ToString()],
                reading,
                false));
        }
        return readings;
    }

    private IEnumerable<SetpointValueViewItem> UpdateTemperatureUnits(IEnumerable<SetpointValueViewItem> setPointTempHistory)
    {
        var temperatureUnitDisplay = _siteSettingsProvider.TemperatureUnitDisplay;
        if (temperatureUnitDisplay != Dalrevik.Enumerations.Settings.Values.TemperatureUnitSetting.degC)
        {
            return setPointTempHistory.Select(setting => DoTemperatureConversion(
                (Unit)(int)Units.UnitsStringToValue[temperatureUnitDisplay.ToString()],
                setting,
                false));
        }
        return setPointTempHistory;
    }

    /// <summary>
    /// The value is converted from the unit in the reading's Units byte, and Units is set to toUnit
    /// on the new item.
    /// </summary>
    private static TimeValueViewItem DoTemperatureConversion(Unit toUnit, TimeValueViewItem reading, bool isDelta)
        => new()
        {
            DateTime = reading.DateTime,
            Value = Dalrevik.Helper.UnitConverter.Convert(reading.Value, (Unit)(int)reading.Units, toUnit, isDelta),
            Units = (byte)toUnit,
            ReadingType = reading.ReadingType,
            DeviceIndex = reading.DeviceIndex,
        };

    /// <summary>
    /// Setpoints carry unit and value as text, so the unit string is parsed into a Unit and the
    /// value must parse as a double.
    /// </summary>
    private SetpointValueViewItem DoTemperatureConversion(Unit toUnit, SetpointValueViewItem setting, bool isDelta)
    {
        var fromUnit = Dalrevik.Extensions.UnitExtensions.UnitFromEmbryxString(setting.SetpointUnits);

        // The setting is returned unchanged when either unit is not a temperature unit or the
        // value is not numeric, for example a setpoint in amperes.
        if (Dalrevik.Extensions.UnitExtensions.UnitType(fromUnit) != Dalrevik.Extensions.UnitExtensions.UnitType(toUnit) || Dalrevik.Extensions.UnitExtensions.UnitType(fromUnit) != Dalrevik.Enumerations.UnitType.Temperature || !double.TryParse(setting.SetPointValue, out var setpoint))
            return setting;

        // The converted number is written with the invariant culture, giving a dot decimal
        // separator; the other fields are copied from the input.
        return new SetpointValueViewItem()
        {
            SetPointValue = Dalrevik.Helper.UnitConverter.Convert(setpoint, fromUnit, toUnit, isDelta).ToString(CultureInfo.InvariantCulture),
            DeviceIndex = setting.DeviceIndex,
            SettingType = setting.SettingType,
            SetpointUnits = setting.SetpointUnits,
            StartDate = setting.StartDate,
            EndDate = setting.EndDate,
            CircuitId = setting.CircuitId,
            ControllerName = setting.ControllerName,
            ControllerId = setting.ControllerId,
            Units = setting.Units,
        };
    }
}
