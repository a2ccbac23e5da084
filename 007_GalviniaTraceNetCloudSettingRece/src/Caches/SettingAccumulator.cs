/*
 * Buffers incoming device settings and writes them to the DeviceSetting table on background
 * threads. AddSetting feeds a bounded queue, ConsumeSettings groups its items into batches on a
 * second bounded queue, and DatabaseSubmission drains that queue, writing each batch in one
 * transaction. Both loops read the shared cancellation token field on each pass, so a token set
 * later by SetCancellationToken reaches loops already running. When the SQL reports a new or
 * changed setting and REST messages are enabled, a change message is posted to an HTTP endpoint
 * without being awaited.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.SettingReceiver.Caches;

public class SettingAccumulator : ISettingAccumulator
{
    private readonly BlockingCollection<SettingDto> _settings;
    private readonly BlockingCollection<List<SettingDto>> _batches;

    /// <summary>
    /// With a batch size of 1, every batch holds one setting, and the settings queue capacity works
    /// out to 2.
    /// </summary>
    private readonly ushort _batchSize = 1;
    /// <summary>
    /// Elapsed time is compared only after a take returns; with a batch size of 1 the inner loop
    /// ends after one item anyway.
    /// </summary>
    private readonly TimeSpan _flushInterval = TimeSpan.FromSeconds(6);

    /// <summary>
    /// Starts as None, so the loops and blocking adds can't be cancelled until SetCancellationToken
    /// is called.
    /// </summary>
    private CancellationToken _cancellationToken = CancellationToken.None;

    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly ILogHelper _logHelper;

    private readonly string _restUrl;
    private readonly bool _sendRestMessages;
    
    public SettingAccumulator(IConnectionStringProvider connectionStringProvider,
            IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider,
            ILogHelper logHelper)
    {
        _connectionStringProvider = connectionStringProvider;
        _logHelper = logHelper;
        _restUrl = genesisServerSettingsProvider.GetAppSettings().RestUrl;
        _sendRestMessages = applicationSettingsProvider.ReceiverServiceSettings.SendRestMessages;

        // Both queues are bounded: AddSetting blocks once two settings wait, and ConsumeSettings
        // blocks once two batches wait, so callers are held back when the database falls behind.
        _settings = new BlockingCollection<SettingDto>(_batchSize * 2);
        _batches = new BlockingCollection<List<SettingDto>>(2);
        // Both loops start on pool threads here, before SetCancellationToken can have been called.
        Task.Run(DatabaseSubmission);
        Task.Run(ConsumeSettings);
    }

    public void SetCancellationToken(CancellationToken cancellationToken)
    {
        _cancellationToken = cancellationToken;
    }

    public void AddSetting(SettingDto setting)
    {
        // Blocks while the queue is full; if the token is cancelled, Add throws
        // OperationCanceledException instead of waiting.
        _settings.Add(setting, _cancellationToken);
    }

    private void ConsumeSettings()
    {
        while (!_cancellationToken.IsCancellationRequested)
        {
            List<SettingDto> batch = [];

            Stopwatch stopwatch = Stopwatch.StartNew();

            for (int i = 0; i < _batchSize; i++)
            {
                // A timeout of -1 waits without limit for a setting; if the token is cancelled
                // during the wait, TryTake throws OperationCanceledException rather than returning
                // false.
                if (_settings.TryTake(out SettingDto setting, -1, _cancellationToken))
                    batch.Add(setting);

                if (stopwatch.Elapsed >= _flushInterval || _cancellationToken.IsCancellationRequested)
                    break;
            }
            stopwatch.Stop();
            if (batch.Count > 0)
                _batches.Add(batch, _cancellationToken);
        }
        Task.Run(DatabaseSubmission, _cancellationToken);
    }

    private void DatabaseSubmission()
    {
        while (true)
        {
            // This TryTake does not wait, and the loop breaks out only if the queue is empty when
            // cancellation is seen; a batch taken at that moment is still written.
            if (!_batches.TryTake(out List<SettingDto> batch) && _cancellationToken.IsCancellationRequested)
                break;
            if (batch == null)
            {
                // An empty queue costs a 100 ms pause before polling again; cancelling the token
                // during the pause throws OperationCanceledException out of Wait.
                Task.Delay(100, _cancellationToken).Wait(_cancellationToken);
                continue;
            }
            ProcessSettings(batch);
            if (_batches.Count == 0)
                Task.Delay(100, _cancellationToken).Wait(_cancellationToken);
        }
        // Writes any batches still queued after the main loop stops.
        while (_batches.TryTake(out List<SettingDto> batch))
        {
            ProcessSettings(batch);
        }
    }

    /// <summary>
    /// Each batch gets its own connection and transaction; if any setting fails, the whole batch is
    /// rolled back and logged, and its settings are not tried again.
    /// </summary>
    private void ProcessSettings(List<SettingDto> readings)
    {
        using SqlConnection connection = new(_connectionStringProvider.DecryptedGenesisServerConnectionString);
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
        using SqlTransaction _ = transaction;
        try
        {
            readings.ForEach(r =>
            {
                InsertAndUpdateSetting(connection, transaction, r);
            });
            transaction.Commit();
        }
        catch (Exception e)
        {
            _logHelper.LogException("An exception occurred while attempting to process a batch", e);
            try
            {
                // A failed rollback is ignored so the submission loop keeps running; the exception
                // already logged is the one reported.
                transaction.Rollback();
            }
            catch
            {}
        }
    }

    private void InsertAndUpdateSetting(IDbConnection connection, IDbTransaction transaction, SettingDto setting)
    {
        // Dapper turns these property names into SQL parameter names; GetRestMessageInfo carries
        // the flag that the SQL compares with 1.
        var parameters = new
        {
            setting.DeviceId,
            setting.SettingType,
            setting.DeviceIndex,
            setting.Value,
            setting.Unit,
            GetRestMessageInfo = _sendRestMessages
        };

        // A row is current while EndDate is NULL, and the INTERSECT test compares value and unit
        // so that NULL matches NULL. Example: a current row of 20 C and an incoming 20 C changes
        // nothing and returns no rows; an incoming 21 C sets EndDate on the old row, inserts 21 as
        // both current and requested value, and, when the flag is 1, returns one row describing
        // the device.
        const string upsertSql = """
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
                                 END
                                 """;
        // Runs inside the batch's transaction; no rows come back when the setting is unchanged or
        // the flag is off, so no message is sent.
        var settingMessages = connection.Query<SettingChangeMessage>(upsertSql, parameters, transaction).ToList();
        
        // Each send starts without being awaited, so the batch goes on, and may commit or roll
        // back, while messages are still in flight.
        settingMessages.ForEach(SendRestMessage);
    }

    /// <summary>
    /// An async void method can't be awaited by its caller, so errors are caught and logged here
    /// instead of reaching the caller.
    /// </summary>
    private async void SendRestMessage(SettingChangeMessage settingMessage)
    {
        // Rows only arrive when the flag is set, so this check repeats the condition in the SQL.
        if (!_sendRestMessages)
            return;
        
        try
        {
            await RestUtility.SendRestMessageAsync(_restUrl, _logHelper, "v1/event/newsettingchange", settingMessage);
        }
        catch (Exception e)
        {
            _logHelper.LogException("An error calling the endpoint occurred", e);
        }
    }
}
