/*
 * Reports low free space in the data files of each configured SQL Server database. Each public
 * string property on IConnectionStringProvider whose name ends in ConnectionString gives one
 * database. For each, a batch run over every database on the server gathers per-file sizes into a
 * temp table and returns the .mdf rows of the database the connection names. Each row is graded
 * against warning and critical thresholds and recorded as an alert; a database that cannot be
 * queried is skipped without an alert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Core.Extensions;


namespace Galvinia.TraceNetCloud.HealthMonitor.Monitors;

public class DatabaseDiskSpaceHealthMonitor : HealthMonitorBase
{
    /// <summary>
    /// FreeSpaceMB defaults to -1 so a row without a value falls outside the 0 to warning range
    /// checked later.
    /// </summary>
    public class DbDriveInfo
    {
        public string ServerName { get; init; }
        public string DatabaseName { get; init; }
        public string PhysicalFileName { get; init; }
        public double FileSizeMB { get; init; }
        public double SpaceUsedMB { get; init; }
        public double FreeSpaceMB { get; init; } = -1;
    }

    private readonly ILogHelper _logHelper;
    private readonly IConnectionStringProvider _connectionStringProvider;

    private const string Sql = @"
IF OBJECT_ID('tempdb..#DBInfo') IS NOT NULL DROP TABLE #DBInfo;

CREATE TABLE #DBInfo
(
    ServerName VARCHAR(100),
    DatabaseName VARCHAR(100),
    PhysicalFileName NVARCHAR(520),
    FileSizeMB DECIMAL(10,2),
    SpaceUsedMB DECIMAL(10,2),
    FreeSpaceMB DECIMAL(10,2)
);

DECLARE @command NVARCHAR(MAX) = N'';

SET @command = N'Use [?]; 
                INSERT INTO #DBInfo (ServerName, DatabaseName, PhysicalFileName, FileSizeMB, SpaceUsedMB, FreeSpaceMB)
                SELECT
                    @@SERVERNAME AS ServerName,
                    DB_NAME() AS DatabaseName,
                    physical_name,
                    CONVERT(DECIMAL(10,2), ROUND(size/128.000,2)) AS FileSizeMB,
                    CONVERT(DECIMAL(10,2), ROUND(FILEPROPERTY(name, ''SpaceUsed'') / 128.000, 2)) AS SpaceUsedMB,
                    CONVERT(DECIMAL(10,2), ROUND((size - FILEPROPERTY(name, ''SpaceUsed'')) / 128.000, 2)) AS FreeSpaceMB
                FROM sys.database_files;';

EXEC sp_MSforeachdb @command;

SELECT 
    ServerName,
    DatabaseName,
    PhysicalFileName,
    FileSizeMB,
    SpaceUsedMB,
    FreeSpaceMB
FROM #DBInfo
WHERE DatabaseName = @databaseName AND PhysicalFileName LIKE '%.mdf'

DROP TABLE #DBInfo;
";

    /// <summary>
    /// Replaced in the constructor when the application settings are HealthMonitorSettings.
    /// </summary>
    private readonly DatabaseDiskSpaceAlertThresholds _alertThresholds = new (5, 0);
    public DatabaseDiskSpaceHealthMonitor(
        ILogHelper logHelper,
        IServiceScopeFactory serviceScopeFactory,
        IConnectionStringProvider connectionStringProvider,
        Util.Interfaces.IApplicationSettingsProvider applicationSettingsProvider)
        : base(logHelper, serviceScopeFactory)
    {
        _logHelper = logHelper;
        _connectionStringProvider = connectionStringProvider;

        var healthMonitorSettings = applicationSettingsProvider.ReceiverServiceSettings as HealthMonitorSettings;
        if (healthMonitorSettings != null)
        {
            _alertThresholds = healthMonitorSettings.DatabaseDiskSpaceAlertThresholds;
        }

    }

    protected override async Task RunHealthCheckInternal()
    {
        // Databases are checked one after another, each awaited before the next.
        foreach (var connectionString in GetConnectionStringProperties(_connectionStringProvider))
        {
            try
            {
                await EvaluateDatabase(connectionString);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }

    /// <summary>
    /// Reflects over typeof(T), the static type. Here that is the interface
    /// IConnectionStringProvider, so only its declared properties count, not extra ones on the
    /// runtime class. A property holding null yields a null string.
    /// </summary>
    static IEnumerable<string> GetConnectionStringProperties<T>(T instance)
        where T : IConnectionStringProvider
    {
        if (instance is null)
            throw new ArgumentNullException(nameof(instance), "Instance cannot be null.");

        return typeof(T)
            .GetProperties(BindingFlags.Instance | BindingFlags.Public)
            .Where(p => p.PropertyType == typeof(string) && p.Name.EndsWith("ConnectionString"))
            .Select(p => p.GetValue(instance) as string);
    }

    private Task EvaluateDatabase(string connString)
    {
        try
        {
            using var connection = new SqlConnection(connString);

            // The database named in the connection string filters the server-wide scan down to
            // that database's rows. Dapper opens the closed connection for the query.
            connection.Query<DbDriveInfo>(Sql, new { databaseName = connection.Database }).ToList().ForEach(RecordDiskSpaceAlert);
            
        }
        catch (Exception)
        {
            // Database is inaccessible, so no alert is recorded.
            
        }

        return Task.CompletedTask;
    }

    private void RecordDiskSpaceAlert( DbDriveInfo dbDriveInfo)
    {

        // Free space from 0 up to, not including, the warning threshold makes the alert Active,
        // the state the web UI lists. Severity is then High below critical and Medium below
        // warning. With critical 100 and warning 500, 80 MB is Active/High, 300 MB is
        // Active/Medium and 600 MB is Inactive/None.
        var alertState = dbDriveInfo.FreeSpaceMB.Between(0, _alertThresholds.FreeSpaceMBWarning, maxValueInclusive: false) ? SystemAlertState.Active : SystemAlertState.Inactive;
        var alertSeverity = alertState == SystemAlertState.Active && dbDriveInfo.FreeSpaceMB < _alertThresholds.FreeSpaceMBWarning ? (dbDriveInfo.FreeSpaceMB < _alertThresholds.FreeSpaceMBCritical ? SystemAlertSeverity.High : SystemAlertSeverity.Medium) : SystemAlertSeverity.None;

        // Every row of one database uses the same associated item text, built from its name.
        RecordSystemAlertState($"SQL Available Space Low: {dbDriveInfo.DatabaseName}", SystemAlertType.SqlDriveSpaceAvailabilityLow, alertState, alertSeverity);

    }



}
