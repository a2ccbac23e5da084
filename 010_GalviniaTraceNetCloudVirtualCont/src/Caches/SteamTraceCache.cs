/*
 * Keeps an in-memory copy of steam trace circuits, with their sensor readings and high/low alarm
 * set points, read from SQL Server and rebuilt every five minutes. ReloadCache runs two queries,
 * GetSteamTraces turns the rows into SteamTrace objects using GetSetPoint and the two strategy
 * factories, and the results fill two maps: one keyed by circuit address and one keyed by sensor
 * address. The constructor loads once before the timer starts, so an instance has data, or is
 * empty after a logged failure, by the time it is returned. Every reader and the reload share one
 * ReaderWriterLockSlim: lookups take the read lock and the reload takes the write lock.
 */
using System;
using Galvinia.TraceNetCloud.VirtualControllerServer;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models;
using UnitValue = Galvinia.TraceNetCloud.VirtualControllerServer.Models.UnitValue;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models.SetPointStrategies;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models.TemperatureStrategies;
using Timer = System.Timers.Timer;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Caches;

internal class SteamTraceCache : ISteamTraceCache, IDisposable
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly ILogHelper _logHelper;
    private readonly Timer _cacheRefreshTimer;

    /// <summary>
    /// Primary map with one SteamTrace per circuit address.
    /// </summary>
    private readonly ConcurrentDictionary<DeviceAddress, SteamTrace> _steamTraces = new();
    /// <summary>
    /// Reverse index from a sensor address to every trace that reads it. A sensor shared by several
    /// circuits appears in each of their sets.
    /// </summary>
    private readonly ConcurrentDictionary<RtdAddress, HashSet<SteamTrace>> _rtdToSteamTraceMapping = new();
    private readonly ReaderWriterLockSlim _cacheLock = new();

    public SteamTraceCache(IConnectionStringProvider connectionStringProvider, ILogHelper logHelper)
    {
        _connectionStringProvider = connectionStringProvider;
        _logHelper = logHelper;
        // The timer interval below works out to 5 × 60,000 = 300,000 ms.
        var cacheRefreshTimeMinutes = 5;
        ReloadCache();

        _cacheRefreshTimer = new Timer
        {
            Interval = TimeSpan.FromMinutes(cacheRefreshTimeMinutes).TotalMilliseconds,
            Enabled = true,
            AutoReset = true
        };

        // Elapsed fires on a thread-pool thread. Because AutoReset is true, it keeps firing every
        // interval until Dispose, and each reload waits on the write lock while readers hold it.
        _cacheRefreshTimer.Elapsed += (_, _) => ReloadCache();
        _cacheRefreshTimer.Start();
    }

    public IEnumerable<SteamTrace> GetAllSteamTraces()
    {
        // The read lock keeps this from returning an empty or partial list during a reload.
        _cacheLock.EnterReadLock();
        try
        {
            return _steamTraces.Values.ToList();
        }
        finally
        {
            _cacheLock.ExitReadLock();
        }
    }

    public IEnumerable<SteamTrace> GetSteamTracesByRtdAddress(RtdAddress messageExternalId)
    {
        _cacheLock.EnterReadLock();
        try
        {
            // The stored set itself is returned, not a copy. An unknown sensor gives an empty list
            // instead of null.
            return !_rtdToSteamTraceMapping.TryGetValue(messageExternalId, out var steamTraces)
                ? new List<SteamTrace>()
                : steamTraces;
        }
        finally
        {
            _cacheLock.ExitReadLock();
        }
    }

    public bool TryGetSteamTraceByAddress(DeviceAddress deviceAddress, out SteamTrace steamTrace)
    {
        _cacheLock.EnterReadLock();
        try
        {
            return _steamTraces.TryGetValue(deviceAddress, out steamTrace);
        }
        finally
        {
            _cacheLock.ExitReadLock();
        }
    }

    private void ReloadCache()
    {
        void LoadCacheData()
        {
            // The connection is opened by Dapper for each query and disposed when LoadCacheData
            // returns.
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

            var steamTraceDtos = connection.Query<SteamTraceDto>(SqlSteamTraceDto).ToList();

            // This writes through to the RtdAddress object each row holds, so the readings
            // dictionary and the reverse index below use addresses that already carry the index.
            steamTraceDtos.ForEach(dto => { dto.SensorAddress.Index = dto.SensorIndex; });

            var steamTraceSetPoints = connection.Query<SteamTraceSetPointDto>(SqlSteamTraceSetPointDto)
                .ToLookup(x => x.DeviceAddress);

            // The new traces are built before anything is cleared. A query or mapping exception
            // therefore leaves the old maps untouched.
            var loadedSteamTraces = GetSteamTraces(steamTraceDtos, steamTraceSetPoints);
            _steamTraces.Clear();
            _rtdToSteamTraceMapping.Clear();
            loadedSteamTraces
                .ForEach(steamTrace =>
                {
                    // GetSteamTraces yields one trace per address here, because the strategy name
                    // is the same literal for every row. This TryAdd therefore does not drop
                    // entries in practice.
                    _steamTraces.TryAdd(steamTrace.DeviceAddress, steamTrace);

                    foreach (var rtdAddress in steamTrace.RtdAddresses)
                    {
                        // The first trace for a sensor creates its set, and later traces are added
                        // to it. The HashSet ignores a repeated add of the same trace.
                        _rtdToSteamTraceMapping.AddOrUpdate(
                            rtdAddress,
                            _ => new HashSet<SteamTrace> { steamTrace },
                            (_, existing) =>
                            {
                                existing.Add(steamTrace);
                                return existing;
                            });
                    }
                });
        }

        _cacheLock.EnterWriteLock();
        try
        {
            // Clearing and refilling under the write lock means readers that take the lock never
            // see a half-built cache. The maps are cleared only after the data has loaded, so if the
            // load fails both maps keep their previous contents.
            LoadCacheData();
        }
        catch (Exception e)
        {
            // Failures are only logged. The caller and the timer continue, and the previous cache
            // stays in place.
            _logHelper.LogException("An error occurred while attempting to load settings from the DB", e);
        }
        finally
        {
            _cacheLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// One row per circuit/sensor pair on an active steam controller. LEFT JOIN keeps sensors that
    /// have no temperature reading, and a missing unit defaults to 'degC'. The strategy name is the
    /// literal 'MinMax' for every row.
    /// </summary>
    private const string SqlSteamTraceDto = @"
SELECT circuitdevice.ExternalId AS SteamTraceAddress, 'MinMax' AS TemperatureCalculationStrategyName, sensordevice.ExternalId AS SensorAddress, devicesensormapping.SensorIndex, sensorreading.Value AS ReadingValue, ISNULL(sensorreading.Unit, 'degC') AS ReadingUnit, sensorreading.OccurredAt
FROM Circuit circuit
	JOIN Device circuitdevice ON circuitdevice.DeviceId = circuit.CircuitId AND circuitdevice.EndDate IS NULL
	JOIN Controller controller ON controller.ControllerId = circuit.ControllerId AND controller.ControllerType = 'SteamController'
	JOIN DeviceSensorMapping devicesensormapping ON devicesensormapping.DeviceId = circuit.CircuitId AND devicesensormapping.EndDate IS NULL
	JOIN Device sensordevice ON sensordevice.DeviceId = devicesensormapping.SensorId AND sensordevice.EndDate IS NULL
	LEFT JOIN LiveReading sensorreading ON sensorreading.DeviceId = sensordevice.DeviceId AND ReadingType = 'Temperature'
";

    /// <summary>
    /// Dapper fills these positionally by column name. SensorIndex is folded into SensorAddress
    /// during the reload.
    /// </summary>
    internal record struct SteamTraceDto(
        DeviceAddress SteamTraceAddress,
        string TemperatureCalculationStrategyName,
        RtdAddress SensorAddress,
        int SensorIndex,
        double ReadingValue,
        string ReadingUnit,
        DateTimeOffset OccurredAt);

    /// <summary>
    /// One row per active, numeric high or low alarm setting of a steam circuit. The matching live
    /// alarm is joined by alarm type, and AlarmState falls back to 'Normal' when none exists.
    /// </summary>
    private const string SqlSteamTraceSetPointDto = @"
SELECT circuitdevice.ExternalId AS DeviceAddress, devicesetting.SettingType, devicesetting.CurrentValue, devicesetting.SettingUnit, ISNULL(livealarm.AlarmState, 'Normal') AS AlarmState
FROM Circuit circuit
	JOIN DeviceSetting devicesetting ON devicesetting.DeviceId = circuit.CircuitId AND devicesetting.EndDate IS NULL AND SettingType IN ('TemperatureHighAlarm', 'TemperatureLowAlarm') AND ISNUMERIC(devicesetting.CurrentValue) = 1
	JOIN Device circuitdevice ON circuitdevice.DeviceId = devicesetting.DeviceId AND circuitdevice.EndDate IS NULL
	JOIN Controller controller ON controller.ControllerId = circuit.ControllerId AND controller.ControllerType = 'SteamController'
	LEFT JOIN LiveAlarm livealarm ON livealarm.DeviceId = circuit.CircuitId AND (SettingType = 'TemperatureHighAlarm' AND livealarm.AlarmType = 'TemperatureHigh' OR SettingType = 'TemperatureLowAlarm' AND livealarm.AlarmType = 'TemperatureLow')
";

    internal record struct SteamTraceSetPointDto(
        DeviceAddress DeviceAddress,
        EmbryxCircuitSetting SettingType,
        double CurrentValue,
        string SettingUnit,
        EmbryxAlarmState AlarmState);

    private static List<SteamTrace> GetSteamTraces(IEnumerable<SteamTraceDto> dtos,
        ILookup<DeviceAddress, SteamTraceSetPointDto> steamTraceSetPoints)
    {
        // Rows are grouped by circuit address and strategy name. For example, three sensor rows
        // for one circuit become one SteamTrace with three readings.
        return dtos
            .GroupBy(dto => new
            {
                dto.SteamTraceAddress,
                dto.TemperatureCalculationStrategyName,
            })
            .Select(group =>
            {
                var temperatureCalculationStrategy =
                    GetTemperatureCalculationStrategy(group.Key.TemperatureCalculationStrategyName);

                // The ConcurrentDictionary constructor throws ArgumentException on a duplicate
                // key. If one sensor yields two rows for the same circuit, the whole reload fails
                // and the old cache stays.
                var readings = new ConcurrentDictionary<RtdAddress, Reading>(group.Select(dto => new
                        KeyValuePair<RtdAddress, Reading>(dto.SensorAddress,
                            new Reading(new UnitValue(dto.ReadingValue, dto.ReadingUnit), dto.OccurredAt))
                    )
                );

                // Circuits with no qualifying alarm settings get an empty set point list, not
                // null.
                var setPoints = steamTraceSetPoints.Contains(group.Key.SteamTraceAddress)
                    ? steamTraceSetPoints[group.Key.SteamTraceAddress].Select(GetSetPoint).ToList()
                    : new List<SetPoint>();

                return new SteamTrace(group.Key.SteamTraceAddress, setPoints, readings,
                    temperatureCalculationStrategy);
            })
            .ToList();
    }

    private static SetPoint GetSetPoint(SteamTraceSetPointDto dto)
    {
        // The setting value and unit become a UnitValue. The evaluation strategy is chosen from
        // the setting type, and the live alarm state is passed through unchanged.
        return new SetPoint(new Setting(dto.DeviceAddress, dto.SettingType,
                new UnitValue(dto.CurrentValue, dto.SettingUnit)),
            GetSetPointEvaluationStrategy(dto.SettingType), dto.AlarmState);
    }

    public static ISetPointEvaluationStrategy GetSetPointEvaluationStrategy(EmbryxCircuitSetting dtoSettingType)
    {
        // Only the two alarm setting types have a strategy and any other value maps to null. The
        // set point query filters to exactly these two, so set points built here always get one.
        return dtoSettingType switch
        {
            EmbryxCircuitSetting.TemperatureHighAlarm => new HighTemperatureStrategy(),
            EmbryxCircuitSetting.TemperatureLowAlarm => new LowTemperatureStrategy(),
            _ => null
        };
    }

    private static ITemperatureCalculationStrategy
        GetTemperatureCalculationStrategy(string temperatureCalculationStrategyName)
    {
        // Unrecognised names return null. With the current query every trace gets
        // MinMaxTemperatureStrategy.
        return temperatureCalculationStrategyName switch
        {
            "Average" => new AverageTemperatureStrategy(),
            "MinMax" => new MinMaxTemperatureStrategy(),
            "Newest" => new NewestTemperatureStrategy(),
            _ => null
        };
    }

    public void Dispose()
    {
        // Stopping the timer ends the periodic reloads. The cached data stays readable afterwards.
        _cacheRefreshTimer?.Dispose();
    }
}
