/*
 * Buffers device settings and writes them to the DeviceSetting table on two background loops
 * started in the constructor, optionally posting each stored change to a REST endpoint. AddSetting
 * feeds a bounded settings queue. ConsumeSettings groups settings into batches and passes them
 * through a second bounded queue. DatabaseSubmission takes each batch and writes it in one
 * transaction. Both loops read the cancellation token field on each pass, so a token set through
 * SetCancellationToken governs their shutdown from then on.
 */
using System.Collections.Concurrent;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Diagnostics;
using Dapper;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.SettingReceiver.Caches;

public record SettingDto(Guid DeviceId, string SettingType, string Value, string Unit, byte DeviceIndex);

/// <summary>
/// Row shape of the query's optional result set; Dapper fills it by column name, and it becomes the
/// REST body.
/// </summary>
public class SettingChangeMessage
{
    public Guid DeviceId { get; set; }
    public string? DeviceName { get; set; }
    public string? DeviceType { get; set; }
    public int DeviceIndex { get; set; }
    public string? ExternalId { get; set; }
    public string? SettingType { get; set; }
    public string? CurrentValue { get; set; }
    public string? RequestedValue { get; set; }
    public string? Unit { get; set; }
}

public class SettingAccumulator : ISettingAccumulator
{
    /// <summary>
    /// With a batch size of 1, each batch holds a single setting and the settings queue holds at
    /// most 2 items.
    /// </summary>
    private readonly ushort _batchSize = 1;
    /// <summary>
    /// Checked only after each take, so it limits how long a batch keeps filling, not how long a
    /// take waits.
    /// </summary>
    private readonly TimeSpan _flushInterval = TimeSpan.FromSeconds(6);
    private readonly BlockingCollection<SettingDto> _settings;
    /// <summary>
    /// Holds at most 2 batches; when it is full, ConsumeSettings blocks in Add until submission
    /// takes one.
    /// </summary>
    private readonly BlockingCollection<List<SettingDto>> _batches;
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly ILogHelper _logHelper;
    private readonly string _restUrl;
    private readonly bool _sendRestMessages;
    private CancellationToken _cancellationToken = CancellationToken.None;

    public SettingAccumulator(
        IConnectionStringProvider connectionStringProvider,
        IGenesisServerSettingsProvider genesisServerSettingsProvider,
        IApplicationSettingsProvider applicationSettingsProvider,
        ILogHelper logHelper)
    {
        _connectionStringProvider = connectionStringProvider;
        _logHelper = logHelper;
        _restUrl = genesisServerSettingsProvider.GetAppSettings().RestUrl;
        _sendRestMessages = applicationSettingsProvider.ReceiverServiceSettings.SendRestMessages;

        _settings = new BlockingCollection<SettingDto>(_batchSize * 2);
        _batches = new BlockingCollection<List<SettingDto>>(2);

        Task.Run(DatabaseSubmission);
        Task.Run(ConsumeSettings);
    }

    public void SetCancellationToken(CancellationToken cancellationToken)
    {
        _cancellationToken = cancellationToken;
    }

    public void AddSetting(SettingDto setting)
    {
        // Blocks the caller while the settings queue is full, and throws
        // OperationCanceledException if the token is cancelled during that wait.
        _settings.Add(setting, _cancellationToken);
    }

    private void ConsumeSettings()
    {
        while (!_cancellationToken.IsCancellationRequested)
        {
            var batch = new List<SettingDto>();
            var stopwatch = Stopwatch.StartNew();

            for (var i = 0; i < _batchSize; i++)
            {
                // With an infinite timeout, this waits until a setting arrives; cancellation makes
                // it throw OperationCanceledException instead of returning false.
                if (_settings.TryTake(out var setting, Timeout.Infinite, _cancellationToken))
                    batch.Add(setting);

                if (stopwatch.Elapsed >= _flushInterval || _cancellationToken.IsCancellationRequested)
                    break;
            }

            stopwatch.Stop();

            // Only non-empty batches are queued for submission.
            if (batch.Count > 0)
                _batches.Add(batch, _cancellationToken);
        }

        Task.Run(DatabaseSubmission, _cancellationToken);
    }
    
    private void DatabaseSubmission()
    {
        while (true)
        {
            // The loop ends only when no batch is available at the moment cancellation is seen. A
            // batch taken while cancelled is still processed.
            if (!_batches.TryTake(out var settings) && _cancellationToken.IsCancellationRequested)
                break;

            if (settings is null)
            {
                Task.Delay(100, _cancellationToken).Wait(_cancellationToken);
                continue;
            }

            ProcessSettings(settings);

            // After a batch, this pauses 100 ms only if the queue is empty; otherwise the next
            // batch is taken at once.
            if (_batches.Count == 0)
                Task.Delay(100, _cancellationToken).Wait(_cancellationToken);
        }

        // Writes any batches still queued after the loop ends.
        while (_batches.TryTake(out var readingsBatch))
            ProcessSettings(readingsBatch);
    }

    private void ProcessSettings(List<SettingDto> readings)
    {
        // Each batch opens its own connection, which is disposed on return.
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
        SqlTransaction transaction;
        try
        {
            connection.Open();
            transaction = connection.BeginTransaction();
        }
        catch (Exception e)
        {
            // A batch whose connection or transaction does not open is dropped like a failed one;
            // the loop goes on.
            _logHelper.LogException("An exception occurred while attempting to process a batch", e);
            return;
        }

        using var _ = transaction;
        try
        {
            // All settings of one batch share one transaction; a failure rolls back the whole
            // batch and logs the exception.
            readings.ForEach(r => InsertAndUpdateSetting(connection, transaction, r));

            transaction.Commit();
        }
        catch (Exception e)
        {
            _logHelper.LogException("An exception occurred while attempting to process a batch", e);
            try
            {
                // A failing rollback is ignored; the original exception has already been logged.
                transaction.Rollback();
            }
            catch
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// The SQL writes only on change. If an open row (EndDate null) for the same device, setting
    /// type and index already has the same value and unit, nothing is written and no rows are
    /// returned. Otherwise, any open row is closed at the current UTC time and a new open row is
    /// inserted, with the value stored as both current and requested value. INTERSECT compares
    /// value and unit treating NULLs as equal. Example: open row 20/C and incoming 20/C gives no
    /// write; incoming 21/C ends the old row and starts a 21/C row.
    /// </summary>
    private void InsertAndUpdateSetting(IDbConnection connection, IDbTransaction transaction, SettingDto setting)
    {
        const string cmd = @"
IF NOT EXISTS (SELECT 1 FROM [dbo].[DeviceSetting] WHERE DeviceId = @DeviceId AND SettingType = @SettingType AND DeviceIndex = @DeviceIndex AND EXISTS (SELECT CurrentValue, SettingUnit INTERSECT SELECT @Value, @Unit) AND EndDate IS NULL)
BEGIN
    IF EXISTS (SELECT 1 FROM [dbo].[DeviceSetting] WHERE DeviceId = @DeviceId AND SettingType = @SettingType AND DeviceIndex = @DeviceIndex AND EndDate IS NULL)
    BEGIN
        UPDATE [dbo].[DeviceSetting]
        SET EndDate = GETUTCDATE()
        WHERE DeviceId = @DeviceId AND SettingType = @SettingType AND DeviceIndex = @DeviceIndex AND EndDate IS NULL;
    END

    INSERT INTO [dbo].[DeviceSetting] (DeviceId, SettingType, DeviceIndex, CurrentValue, RequestedValue, SettingUnit, StartDate, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate)
    VALUES (@DeviceId, @SettingType, @DeviceIndex, @Value, @Value, @Unit, GETUTCDATE(), 'Embryx', GETUTCDATE(), 'Embryx', GETUTCDATE());

    IF @GetRestMessageInfo = 1
    BEGIN
        SELECT
	        @DeviceId DeviceId,
	        ISNULL(c.CircuitName, ISNULL(con.[Name], ISNULL(s.SensorName, nd.[Name]))) AS DeviceName,
	        CASE
		        WHEN s.SensorId IS NOT NULL THEN 'Sensor'
		        WHEN c.CircuitId IS NOT NULL THEN 'Circuit'
		        WHEN con.ControllerId IS NOT NULL THEN 'Controller'
		        WHEN d.DeviceType = 'Swordfish' THEN 'Gateway'
		        ELSE 'Bridge'
	        END DeviceType,
	        @DeviceIndex DeviceIndex,
	        ExternalId,
	        @SettingType SettingType,
	        @Value CurrentValue,
	        @Value RequestedValue,
	        @Unit Unit
        FROM Device d
	        LEFT JOIN Sensor s ON s.SensorId = d.DeviceId
	        LEFT JOIN Circuit c ON c.CircuitId = d.DeviceId
	        LEFT JOIN Controller con ON con.ControllerId = d.DeviceId
	        LEFT JOIN NetworkDevice nd ON nd.NetworkDeviceId = d.DeviceId
        WHERE DeviceId = @DeviceId
    END
END";

        var parameters = new
        {
            setting.DeviceId,
            setting.SettingType,
            DeviceIndex = setting.DeviceIndex,
            setting.Value,
            setting.Unit,
            GetRestMessageInfo = _sendRestMessages
        };

        // Rows come back only when a row was inserted and REST messages are enabled. DeviceType
        // comes from the first match in this order: sensor, circuit, controller, a 'Swordfish'
        // device as gateway, else bridge.
        connection.Query<SettingChangeMessage>(cmd, parameters, transaction)
            .ToList()
            .ForEach(SendRestMessage);
    }

    /// <summary>
    /// Being async void, the post is not awaited by the batch. Its failures are logged here and
    /// never roll back the batch transaction.
    /// </summary>
    private async void SendRestMessage(SettingChangeMessage settingMessage)
    {
        if (!_sendRestMessages) return;
        
        try
        {
            await RestUtility.SendRestMessageAsync(_restUrl, _logHelper, "v1/event/newsettingchange", settingMessage);
        }
        catch (Exception ex)
        {
            _logHelper.LogException("An error calling the endpoint occurred", ex);
        }
    }
}
