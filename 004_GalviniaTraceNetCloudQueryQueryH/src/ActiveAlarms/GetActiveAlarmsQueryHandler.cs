/*
 * Loads active panels and active alarms from one stored procedure call, which returns two result
 * sets that are read in order: panels first, then alarms. After the connection closes, each
 * alarm's packed sensor-reading string is parsed into reading items. Each alarm's temperature and
 * threshold are converted to the site's display unit. The alarms are then grouped by circuit id
 * and alarm type. The view returns the grouped alarms together with the panel list.
 */
using System.Data;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;
using Galvinia.TraceNetCloud.Query.Services;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms;

/// <summary>
/// Stateless apart from its two injected providers, so one instance can serve repeated Handle
/// calls.
/// </summary>
public class GetActiveAlarmsQueryHandler :
    IQueryHandler<GetActiveAlarmsQuery, ActiveAlarmView>
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly ISiteSettingsProvider _siteSettingsProvider;

    public GetActiveAlarmsQueryHandler(
        IConnectionStringProvider connectionStringProvider,
        ISiteSettingsProvider siteSettingsProvider)
    {
        _connectionStringProvider = connectionStringProvider;
        _siteSettingsProvider = siteSettingsProvider;
    }

    /// <summary>
    /// Any failure, from the database or from parsing, is propagated to the caller as an
    /// exception.
    /// </summary>
    public ActiveAlarmView Handle(GetActiveAlarmsQuery query)
    {
        List<ActivePanelViewItem> activePanels;
        List<ActiveAlarmViewItem> activeAlarms;

        using (var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
        {
            // Both result sets must be read inside the using block and in the order the procedure
            // emits them, because the grid reader streams from the open connection. Reading alarms
            // first would map panel rows onto the wrong type. The timeout is 300 seconds.
            var readManyAsync = connection.QueryMultiple(
                "procGetActiveAlarms",
                commandType: CommandType.StoredProcedure,
                commandTimeout: 300);
            activePanels = readManyAsync.Read<ActivePanelViewItem>().ToList();
            activeAlarms = readManyAsync.Read<ActiveAlarmViewItem>().ToList();
        }

        // Parsing runs over the whole list before grouping, so every item already holds its
        // readings when it is added below.
        UpdateSensorReadings(activeAlarms);

        // Groups by circuit, then by alarm type. For example, alarms a1 and a2 of type X and a3 of
        // type Y on circuit C give C → { X: [a1, a2], Y: [a3] }.
        var activeAlarmDictionary = new Dictionary<Guid, Dictionary<EmbryxAlarmType, List<ActiveAlarmViewItem>>>();
        foreach (var alarm in activeAlarms)
        {
            // TryAdd only inserts for the first alarm seen on a circuit; later alarms on it reuse
            // that inner dictionary.
            activeAlarmDictionary.TryAdd(alarm.CircuitId, new Dictionary<EmbryxAlarmType, List<ActiveAlarmViewItem>>());

            var alarmLookup = activeAlarmDictionary[alarm.CircuitId];

            // The list for a type is created once and stored, so later alarms of that type append
            // to the same list.
            if (!alarmLookup.TryGetValue(alarm.AlarmType, out var alarms))
            {
                alarms = new List<ActiveAlarmViewItem>();
                alarmLookup[alarm.AlarmType] = alarms;
            }

            // Conversion mutates the item in place, so the returned view holds display-unit values
            // rather than the stored ones.
            UpdateTemperatureUnits(alarm);

            alarms.Add(alarm);
        }

        var result = new ActiveAlarmView
        {
            ActiveAlarms = activeAlarmDictionary,
            ActivePanels = activePanels
        };
        return result;
    }

    /// <summary>
    /// The last temperature and the threshold are converted independently, each from its own stored
    /// unit, so they can start in different units and still end in the same display unit.
    /// </summary>
    private void UpdateTemperatureUnits(ActiveAlarmViewItem alarm)
    {
        // Convert and Set Last Temperature
        var temp = new UnitValue(alarm.LastTemperatureUnit.ToEmbryxUnit(), alarm.LastTemperatureValue);
        temp = temp.ConvertTemperatureValue(_siteSettingsProvider.TemperatureUnitDisplay, false);
        alarm.LastTemperatureValue = temp.Value;
        alarm.LastTemperatureUnit = temp.Unit.ToDisplayUnit();

        // Convert and Set Alarm Threshold
        var threshold =
            new UnitValue(alarm.AlarmThresholdUnit.ToEmbryxUnit(), alarm.AlarmThreshold);
        threshold = threshold.ConvertTemperatureValue(_siteSettingsProvider.TemperatureUnitDisplay,
            false);
        alarm.AlarmThreshold = threshold.Value;
        alarm.AlarmThresholdUnit = threshold.Unit.ToDisplayUnit();
    }

    private static void UpdateSensorReadings(IReadOnlyList<ActiveAlarmViewItem> alarms)
    {
        foreach (var alarm in alarms)
        {
            ParseStringToDictionary(alarm.SensorReadings, alarm.ActiveState, alarm.SensorValues);
        }
    }

    /// <summary>
    /// Appends to the supplied collection rather than returning a new one, and adds nothing when
    /// the string or base time is missing or MinValue. Entries are split on ';' and each entry on
    /// ','; the first part is the value and the second is a millisecond offset from activeState.
    /// For example, "12.5,0;13.1,60000" gives 12.5 at activeState and 13.1 one minute later. An
    /// entry without a comma, or with text that fails to parse, throws to the caller. decimal.Parse
    /// uses the current culture.
    /// </summary>
    private static void ParseStringToDictionary(string? values, DateTimeOffset? activeState, ICollection<ActiveAlarmSensorReadingViewItem> reading)
    {
        // If string or activeState is null return empty
        if (values is null || activeState is null || activeState == DateTimeOffset.MinValue)
        {
            return;
        }
        
        // Format is "Value, Miliseconds, Value, Miliseconds, etc..."
        var sensorReadings = values.Split(';');
        foreach (var sensorValues in sensorReadings)
        {
            var split = sensorValues.Split(',');
            reading.Add(new ActiveAlarmSensorReadingViewItem()
            {
                ReadingDate = activeState.Value.AddMilliseconds(long.Parse(split[1])),
                SensorReading = decimal.Parse(split[0])
            });
        }
    }
}
