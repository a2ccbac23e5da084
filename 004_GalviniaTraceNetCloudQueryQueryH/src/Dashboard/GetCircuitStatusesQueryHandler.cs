/*
 * Builds the circuit status dashboard from one SQL Server query and one settings-option lookup per
 * row. Each returned row carries the circuit's identity, its current ProcessTag, PowerState and
 * LockoutTagOut settings and its newest note. Dapper splits each row into five view objects, which
 * are joined into one CircuitStatusView record. Afterwards each view whose controller type names a
 * DeviceType gets its power-state options from the injected settings handler. The connection
 * string comes from the provider on every call, and the connection lasts only for that call.
 */
using System;
using System.Collections.Generic;

using Dapper;

using Microsoft.Data.SqlClient;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard
{
    public class GetCircuitStatusesQueryHandler : IQueryHandler<GetCircuitStatusesQuery, IEnumerable<CircuitStatusView>>
    {
        private readonly IConnectionStringProvider _connectionStringProvider;
        /// <summary>
        /// Resolves the allowed values of a setting for a device type; Handle calls it once for
        /// each row that qualifies.
        /// </summary>
        private readonly IQueryHandler<GetSettingOptionsByControllerTypeAndSettingTypeQuery, List<SettingOption>> _getDeviceSettingOptionsQueryHandler;

        /// <summary>
        /// DeviceSettingCTE flattens the rows still in effect (EndDate IS NULL) into one row per
        /// device; MAX(CASE …) picks each setting's value, date and author into its own columns.
        /// The note CTE numbers each device's notes newest first, so Freshness = 1 keeps only the
        /// latest one. ISNULL fills gaps with '' ('Off' for LockoutTagOut), -1 for NoteId and the
        /// current UTC time for dates, so these columns are never NULL. Column order must match the
        /// splitOn list in Handle. The WHERE keeps every non-T2000 circuit, and keeps T2000
        /// circuits only when PowerState is 'Enabled', because AND binds tighter than OR.
        /// </summary>
        private const string Sql = @";WITH DeviceSettingCTE AS (
    SELECT 
        ds.DeviceId AS CircuitId,
        MAX(CASE WHEN ds.SettingType = 'ProcessTag' THEN ds.CurrentValue END) AS ProcessTag,
        MAX(CASE WHEN ds.SettingType = 'ProcessTag' THEN ds.LastUpdatedDate END) AS ProcessTagLastUpdatedDate,
        MAX(CASE WHEN ds.SettingType = 'ProcessTag' THEN ds.LastUpdatedBy END) AS ProcessTagLastUpdatedBy,
        MAX(CASE WHEN ds.SettingType = 'PowerState' THEN ds.CurrentValue END) AS PowerState,
        MAX(CASE WHEN ds.SettingType = 'PowerState' THEN ds.LastUpdatedDate END) AS PowerStateLastUpdatedDate,
        MAX(CASE WHEN ds.SettingType = 'PowerState' THEN ds.LastUpdatedBy END) AS PowerStateLastUpdatedBy,
        MAX(CASE WHEN ds.SettingType = 'LockoutTagOut' THEN ds.CurrentValue END) AS LockoutTagOut,
        MAX(CASE WHEN ds.SettingType = 'LockoutTagOut' THEN ds.LastUpdatedDate END) AS LockoutTagOutLastUpdatedDate,
        MAX(CASE WHEN ds.SettingType = 'LockoutTagOut' THEN ds.LastUpdatedBy END) AS LockoutTagOutLastUpdatedBy
    FROM
        dbo.DeviceSetting ds
    WHERE 
        ds.EndDate IS NULL
        AND ds.SettingType IN ('ProcessTag', 'PowerState', 'LockoutTagOut')
    GROUP BY 
        ds.DeviceId
)
, note AS (
    SELECT
        [NoteId]
        ,[DeviceId]
        ,[NoteText]
        ,[CreatedBy]
        ,[CreatedDate]
        ,[LastUpdatedBy]
        ,[LastUpdatedDate]
        ,ROW_NUMBER() OVER(PARTITION BY n.DeviceId ORDER BY n.LastUpdatedDate DESC) AS Freshness
    FROM dbo.Notes n
)
SELECT
    cd.LocationName,
    cd.CircuitId,
    cd.ControllerId,
    cd.ControllerType,
    ISNULL(panel.[Name], cd.ControllerName) AS PanelName,
    ISNULL(cd.PanelId, cd.ControllerId) AS PanelId,
    cd.CircuitName,
    circuit.RegistrationStatus,
    circuit.IsAvailable,

    ISNULL(settings.ProcessTag, '') AS ProcessTagValue,
    ISNULL(settings.ProcessTagLastUpdatedDate, GETUTCDATE()) AS ProcessTagLastModifiedAt,
    ISNULL(settings.ProcessTagLastUpdatedBy, '') AS ProcessTagLastModifiedBy,

    ISNULL(settings.PowerState, '') AS PowerStateValue,
    ISNULL(settings.PowerStateLastUpdatedDate, GETUTCDATE()) AS PowerStateLastModifiedAt,
    ISNULL(settings.PowerStateLastUpdatedBy, '') AS PowerStateLastModifiedBy,

    ISNULL(settings.LockoutTagOut, 'Off') AS LockoutTagOutValue,
    ISNULL(settings.LockoutTagOutLastUpdatedDate, GETUTCDATE()) AS LockoutTagOutLastModifiedAt,
    ISNULL(settings.LockoutTagOutLastUpdatedBy, '') AS LockoutTagOutLastModifiedBy,

    ISNULL(latestnote.NoteId, -1) AS NoteId,
    ISNULL(latestnote.NoteText, '') AS NoteText,
    ISNULL(latestnote.CreatedBy, '') AS CreatedBy,
    ISNULL(latestnote.CreatedDate, GETUTCDATE()) AS CreatedDateUTC,
    ISNULL(latestnote.LastUpdatedBy, '') AS LastUpdatedBy,
    ISNULL(latestnote.LastUpdatedDate, GETUTCDATE()) AS LastUpdatedDateUTC
FROM dbo.vwCircuitDetails cd
	JOIN dbo.Circuit circuit ON circuit.CircuitId = cd.CircuitId
	LEFT JOIN dbo.Panel panel ON panel.PanelId = cd.PanelId
    LEFT JOIN DeviceSettingCTE settings ON settings.CircuitId = cd.CircuitId
    LEFT JOIN note latestnote ON latestnote.DeviceId = cd.CircuitId AND latestnote.Freshness = 1
WHERE
	ControllerType <> 'T2000' OR ControllerType = 'T2000' AND PowerState = 'Enabled'";

        public GetCircuitStatusesQueryHandler(IConnectionStringProvider connectionStringProvider, 
            IQueryHandler<GetSettingOptionsByControllerTypeAndSettingTypeQuery, List<SettingOption>> getDeviceSettingOptionsQueryHandler)
        {
            _connectionStringProvider = connectionStringProvider;
            _getDeviceSettingOptionsQueryHandler = getDeviceSettingOptionsQueryHandler;
        }

        public IEnumerable<CircuitStatusView> Handle(GetCircuitStatusesQuery query)
        {
            // The using declaration disposes the connection when Handle returns, after the options
            // loop.
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

            // Each row is cut into five objects at the splitOn columns, in type order.
            // CircuitStatusView takes LocationName through IsAvailable, ProcessTagSettingView
            // starts at ProcessTagValue, and so on up to DeviceNoteView from NoteId. Renaming or
            // reordering those columns breaks the mapping.
            var circuitStatusViews = connection.Query<CircuitStatusView, ProcessTagSettingView,
                PowerStateSettingView, LockoutTagOutSettingView, DeviceNoteView, CircuitStatusView>(Sql,
                (circuitStatus, processTag, powerState, lockOutTagOut, latestNote) =>
                {
                    // `with` copies the positional record and sets the four setting and note
                    // properties on that copy.
                    return circuitStatus with
                    {
                        ProcessTag = processTag,
                        PowerState = powerState,
                        LockoutTagOut = lockOutTagOut,
                        RecentNote = latestNote
                    };
                }, splitOn: "ProcessTagValue,PowerStateValue,LockoutTagOutValue,NoteId").AsList();

            // AsList above produces a List, which ForEach needs; each element is changed in place.
            circuitStatusViews.ForEach(r =>
            {
                // The ControllerType text must match a DeviceType member name; if it doesn't,
                // PowerStateOptions stays null for that row.
                if (Enum.TryParse(r.ControllerType, out DeviceType deviceType))
                {
                    r.PowerStateOptions = _getDeviceSettingOptionsQueryHandler.Handle(new GetSettingOptionsByControllerTypeAndSettingTypeQuery(deviceType, EmbryxCircuitSetting.PowerState.ToString()));
                }
            });

            return circuitStatusViews;
        }
    }
}
