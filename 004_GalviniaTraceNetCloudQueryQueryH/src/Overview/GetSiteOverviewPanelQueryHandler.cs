/*
 * Builds the site overview. One SQL batch returns a row per active circuit, optionally limited to
 * one panel, and the handler folds those rows into per-panel summaries. Handle wraps
 * HandleInternal and, on any exception, logs it and returns null instead of a view. HandleInternal
 * groups rows by PanelId and counts lockout-tagged and forced-on circuits. It sums alarm counts
 * over circuits that are not locked out, converts each circuit's reading to the site's display
 * temperature unit, and builds one SiteOverviewPanelView per group. The query object itself is the
 * Dapper parameter object for @panelId.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Galvinia.TraceNetCloud.Query.Services;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview;

public class GetSiteOverviewPanelQueryHandler : IQueryHandler<GetSiteOverviewPanelQuery, SiteOverviewView>
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly ILogHelper _logHelper;
    private readonly ISiteSettingsProvider _siteSettingsProvider;

    public GetSiteOverviewPanelQueryHandler(IConnectionStringProvider connectionStringProvider, ILogHelper logHelper, ISiteSettingsProvider siteSettingsProvider)
    {
        _connectionStringProvider = connectionStringProvider;
        _logHelper = logHelper;
        _siteSettingsProvider = siteSettingsProvider;
    }

    /// <summary>
    /// Callers must cope with a null result, because any failure in the database call or the unit
    /// conversion is logged by its message and swallowed here.
    /// </summary>
    public SiteOverviewView Handle(GetSiteOverviewPanelQuery query)
    {
        try
        {
            return HandleInternal(query);
        }
        catch (Exception exception)
        {
            _logHelper.LogException(exception.Message, exception);
            return null;
        }
    }

    private SiteOverviewView HandleInternal(GetSiteOverviewPanelQuery query)
    {
        SiteOverviewView siteOverviewView = new SiteOverviewView();

        using (SqlConnection conn = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
        {
            // ToLookup keeps the rows of each PanelId in query order, and each group holds at
            // least one row, so First() below cannot fail. The SQL sets PanelId to the circuit's
            // ControllerId when it has no panel, so a controller without a panel shows up as its
            // own panel.
            var circuits = conn.Query<SiteOverviewCircuitView>(
                SqlPanelFilter, query)
                .ToLookup(o => o.PanelId);
            foreach (var group in circuits)
            {
                // Panel name, process tag, location and the panel-level reading come from this
                // first circuit. Because the loop below converts every circuit in place, its Value
                // and Unit are already in the display unit when the panel view is built.
                SiteOverviewCircuitView firstCircuit = group.First();
                int numberOfActiveAlarms = 0, numberOfPendingAlarms = 0, numberOfAcknowledgedAlarms = 0;
                int numberOfLTOs = 0, numberOfForced = 0;
                foreach (SiteOverviewCircuitView circuit in group)
                {
                    // A locked-out circuit counts only as an LTO; its alarms and forced-on state
                    // stay out of the panel totals. Example: a circuit with LTO and 2 active
                    // alarms, plus a circuit without LTO, with 1 active alarm and forced on, gives
                    // 1 LTO, 1 active alarm and 1 forced.
                    if (circuit.LockoutTagOut)
                    {
                        numberOfLTOs++;
                    }
                    else
                    {
                        numberOfActiveAlarms += circuit.NumberOfActiveAlarms;
                        numberOfPendingAlarms += circuit.NumberOfPendingAlarms;
                        numberOfAcknowledgedAlarms += circuit.NumberOfAcknowledgedAlarms;
                        if (circuit.IsForcedOn)
                        {
                            numberOfForced++;
                        }
                    }

                    // Rewrites the circuit's Value and Unit in place to the site's configured
                    // temperature display unit; these same circuit objects then go into the
                    // panel's circuit list.
                    UnitValue unitValue = new UnitValue(circuit.Unit, circuit.Value).ConvertTemperatureValue(_siteSettingsProvider.TemperatureUnitDisplay, false);
                    circuit.Value = unitValue!.Value;
                    circuit.Unit = unitValue!.Unit;
                }

                siteOverviewView.Panels.Add(new SiteOverviewPanelView(firstCircuit.PanelId, firstCircuit.PanelName, numberOfActiveAlarms, 
                    numberOfPendingAlarms, numberOfAcknowledgedAlarms, numberOfLTOs, numberOfForced, firstCircuit.ProcessTagName, firstCircuit.LocationName, 
                    new List<SiteOverviewCircuitView>(group), firstCircuit.Value, firstCircuit.Unit, firstCircuit.ReadingType));
            }
            return siteOverviewView;
        }
    }

    private const string SqlPanelFilter = @"
CREATE TABLE #activeCircuits (
    CircuitId uniqueidentifier,
    ExternalId nvarchar(16),
    ControllerId uniqueidentifier,
    PanelId uniqueidentifier,
    BridgeId uniqueidentifier,
    PanelName nvarchar(1028),
    ProcessTagId uniqueidentifier,
    CircuitName nvarchar(1028),
    CircuitNumber int,
    IsAvailable bit
)

INSERT INTO #activeCircuits
SELECT
    cd.CircuitId,
    cd.ExternalId,
    cd.ControllerId,
    ISNULL(cd.PanelId, cd.ControllerId) PanelId,
    cd.BridgeId,
    ISNULL(panel.[Name], cd.ControllerName),
    cd.ProcessTagId,
    cd.CircuitName,
    cd.CircuitNumber,
    cd.IsAvailable
FROM
	dbo.vwCircuitDetails cd
	LEFT JOIN dbo.Panel panel ON panel.PanelId = cd.PanelId
WHERE @panelId IS NULL OR ISNULL(cd.PanelId, cd.ControllerId) = @panelId

;WITH circuitAlarms AS (
	   SELECT DISTINCT
			 CircuitId,
			 AlarmType,
			 DeviceIndex,
			 CASE
					WHEN avt.AlarmValue = 1 THEN 'Acknowledged'
					WHEN avt.AlarmValue = 2 THEN 'Pending'
					WHEN avt.AlarmValue = 3 THEN 'Active'
					ELSE 'Normal'
			 END AS AlarmState
	   FROM (
			 SELECT DISTINCT CircuitId, AlarmType, DeviceIndex, MAX(AlarmValue) AS AlarmValue
			 FROM (
					SELECT 
						   circuit.CircuitId, alarm.AlarmType, alarm.AlarmState, alarm.DeviceIndex,
						   CASE 
								 WHEN alarm.AlarmState = 'Acknowledged' THEN 1
								 WHEN alarm.AlarmState = 'Acknowledging' OR alarm.AlarmState = 'Clearing' OR alarm.AlarmState = 'Pending' THEN 2
								 WHEN alarm.AlarmState = 'Active' THEN 3
								 ELSE 0
						   END AS AlarmValue
					FROM
						   dbo.LiveAlarm alarm
						   JOIN #activeCircuits circuit ON circuit.CircuitId = alarm.DeviceId
                    WHERE alarm.AlarmType <> 'None' AND alarm.AlarmState <> 'Normal'
					) alarmValuesTable
					GROUP BY CircuitId, AlarmType, DeviceIndex
			 ) avt
)
, circuitAlarmCounts AS (
	SELECT
		CircuitId,
		CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 ELSE ISNULL(Active, 0) END AS NumberOfActiveAlarms,
		CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 ELSE ISNULL(Pending, 0) END AS NumberOfPendingAlarms,
		CASE WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 0 ELSE ISNULL(Acknowledged, 0) END AS  NumberOfAcknowledgedAlarms
	FROM  
		(SELECT ac.CircuitId, ca.AlarmState, AlarmType FROM circuitAlarms ca JOIN #activeCircuits ac ON ac.CircuitId = ca.CircuitId) AS SourceTable  
		PIVOT (COUNT(AlarmType) FOR AlarmState IN (Active, Pending, Acknowledged)) AS PivotTable
		LEFT JOIN dbo.vwCurrentSettings powerState ON powerState.DeviceId = CircuitId AND powerState.SettingType = 'PowerState'
)
SELECT
	circuit.PanelId, circuit.PanelName
	,circuit.CircuitId, circuit.ExternalId, circuit.CircuitNumber, circuit.CircuitName, CAST(circuit.IsAvailable ^ 1 AS bit) AS CommError
	,[location].[Name] AS LocationName, processtag.[Name] AS ProcessTagName
	,ISNULL(alarmCounts.NumberOfActiveAlarms, 0) AS NumberOfActiveAlarms
	,ISNULL(alarmCounts.NumberOfPendingAlarms, 0) AS NumberOfPendingAlarms
	,ISNULL(alarmCounts.NumberOfAcknowledgedAlarms, 0) AS NumberOfAcknowledgedAlarms
	,CASE
		WHEN powerState.CurrentValue LIKE 'Disabled%' THEN 1
		ELSE 0
	END AS IsDisabled
	,CASE
		WHEN lotoSetting.CurrentValue IN ('true', 'On') THEN 1
		ELSE 0
	END AS LockoutTagOut
	,CASE
		WHEN powerState.CurrentValue LIKE 'ForcedOn%' THEN 1
		ELSE 0
	END AS IsForcedOn
	,lr.[Value], lr.Unit, lr.ReadingType
FROM
	#activeCircuits circuit

	LEFT JOIN circuitAlarmCounts alarmCounts ON alarmCounts.CircuitId = circuit.CircuitId
	LEFT JOIN dbo.NetworkDevice networkdevice ON networkdevice.NetworkDeviceId = circuit.BridgeId
	LEFT JOIN dbo.ProcessTag processtag ON processtag.ProcessTagId = circuit.ProcessTagId
	LEFT JOIN dbo.vwCurrentSettings powerState ON powerState.DeviceId = circuit.CircuitId AND powerState.SettingType = 'PowerState'
	LEFT JOIN dbo.vwCurrentSettings lotoSetting ON lotoSetting.DeviceId = circuit.CircuitId AND lotoSetting.SettingType = 'LockoutTagOut'
	LEFT JOIN dbo.[Location] [location] ON [location].LocationId = networkdevice.LocationId
	LEFT JOIN dbo.LiveReading lr ON lr.DeviceId = circuit.CircuitId AND lr.ReadingType = 'Temperature' AND lr.DeviceIndex = 0

DROP TABLE #activeCircuits";
}
