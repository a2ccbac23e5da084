/*
 * Groups readings from callers into batches and writes each batch to SQL Server. Every reading is
 * appended to ReadingHistory, and the newest reading per device, reading type and device index is
 * merged into LiveReading. AddReading feeds a bounded queue, and ConsumeReadings groups that queue
 * into lists by count or elapsed time. DatabaseSubmission takes each list and runs ProcessReadings
 * on a new connection and transaction. Both loops start in the constructor and read the shared
 * token field on each pass, so they keep running until a token given through SetCancellationToken
 * is cancelled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.ReadingReceiver.Definitions;
using Microsoft.Data.SqlClient;
using Galvinia.Util.Interfaces;
using Dapper;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Caches;
public class ReadingAccumulator : IReadingAccumulator
{
    /// <summary>
    /// Single readings waiting to be grouped; filled by AddReading and drained only by
    /// ConsumeReadings.
    /// </summary>
    private readonly BlockingCollection<ReadingDto> _readings;
    /// <summary>
    /// Finished lists waiting for the database. At most two are held, so a slow database stalls
    /// ConsumeReadings and, once the reading queue fills, AddReading too.
    /// </summary>
    private readonly BlockingCollection<List<ReadingDto>> _batches;
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly ILogHelper _loghelper;

    /// <summary>
    /// Spliced into the temp table's ReadingType column; the constructor replaces it with the
    /// LiveReading column's collation when that can be read.
    /// </summary>
    private readonly string _collation = "SQL_Latin1_General_CP1_CI_AS";
    private readonly ushort _batchSize = 5000;
    private readonly TimeSpan _flushInterval = TimeSpan.FromSeconds(60);
    private CancellationToken _cancellationToken = CancellationToken.None;
    public ReadingAccumulator(IApplicationSettingsProvider applicationSettingsProvider,
        IConnectionStringProvider connectionStringProvider, ILogHelper loghelper)
    {
        _connectionStringProvider = connectionStringProvider;
        _loghelper = loghelper;

        // Any other settings type keeps the defaults of 5000 readings and 60 seconds.
        if (applicationSettingsProvider.ReceiverServiceSettings is ReadingReceiverSettings settings)
        {
            _batchSize = settings.ReadingCacheMaxBatchSize;
            _flushInterval = TimeSpan.FromMilliseconds(settings.ReadingCacheFlushIntervalMilliseconds);
        }

        // A full queue blocks AddReading; with the default 5000 the limit is 10000 readings.
        _readings = new BlockingCollection<ReadingDto>(_batchSize * 2);
        _batches = new BlockingCollection<List<ReadingDto>>(2);

        try
        {
            // The default collation stays if the query throws, returns null, or returns a name
            // with characters other than letters, digits and underscores. Only a name matching
            // that pattern is placed into the SQL text.
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
            var collation = connection.QuerySingleOrDefault<string>(@"SELECT COLLATION_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'LiveReading' AND COLUMN_NAME = 'ReadingType'");
            if (collation is not null && Regex.IsMatch(collation, "^[A-Za-z0-9_]+$"))
            {
                _collation = collation;
            }
        }
        catch { }

        // Both loops start before SetCancellationToken can be called, so they begin with
        // CancellationToken.None.
        _ = Task.Run(DatabaseSubmission);
        _ = Task.Run(ConsumeReadings);
    }

    public void SetCancellationToken(CancellationToken cancellationToken)
    {
        _cancellationToken = cancellationToken;
    }
    public void AddReading(ReadingDto reading)
    {
        // Blocks while the queue is full, and throws OperationCanceledException if the token is
        // cancelled before room appears.
        _readings.Add(reading, _cancellationToken);
    }

    private void ConsumeReadings()
    {
        while (!_cancellationToken.IsCancellationRequested)
        {
            var batch = new List<ReadingDto>();
            var stopwatch = Stopwatch.StartNew();

            // A batch ends at _batchSize readings, at the first reading taken once _flushInterval
            // has passed, or on cancellation. TryTake waits without a timeout, so the interval is
            // checked only after a reading arrives. With 60 s and a reading every 90 s, every
            // batch holds one reading.
            for (int i = 0; i < _batchSize; i++)
            {
                try
                {
                    // The wait uses the token held when it began, so a token set during the wait
                    // takes effect only after the next reading.
                    if (_readings.TryTake(out var reading, -1, _cancellationToken))
                    {
                        batch.Add(reading);
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                if (stopwatch.Elapsed >= _flushInterval || _cancellationToken.IsCancellationRequested)
                {
                    break;
                }
            }
            stopwatch.Stop();

            if (batch.Count > 0)
            {
                // Added without the token, so a partial batch gathered before cancellation still
                // reaches the database. Blocks while two lists are already queued.
                _batches.Add(batch);
            }
        }

        // Ends input so the draining loop in DatabaseSubmission can stop once the queue is empty.
        _batches.CompleteAdding();
        _ = Task.Run(DatabaseSubmission, _cancellationToken);
    }

    private void DatabaseSubmission()
    {
        // Polls instead of blocking so it can notice cancellation; WaitOne(100) pauses up to 100
        // ms and returns early when the token is cancelled.
        while (true)
        {
            if (!_batches.TryTake(out var batch))
            {
                // Leaves the polling loop only when the queue is empty and the token is cancelled,
                // so any queued batch is written first.
                if (_cancellationToken.IsCancellationRequested)
                {
                    break;
                }
            }

            if (batch is not null)
            {
                ProcessReadings(batch);

                // Skips the pause while more batches wait, so a backlog is written back to back.
                if (_batches.Count == 0)
                {
                    _cancellationToken.WaitHandle.WaitOne(100);
                }
            }
            else
            {
                _cancellationToken.WaitHandle.WaitOne(100);
            }
        }

        // Blocks for the remaining lists; TryTake returns false only after CompleteAdding has been
        // called and the queue is empty.
        while (true)
        {
            if (!_batches.TryTake(out var batch, -1))
            {
                break;
            }

            ProcessReadings(batch);
        }
    }

    /// <summary>
    /// All four steps share one connection and transaction. The temp table lives only for this
    /// connection, and a failure rolls back both history and live rows. A failed batch, or one
    /// whose connection or transaction does not open, is logged and discarded, not retried.
    /// </summary>
    private void ProcessReadings(List<ReadingDto> readings)
    {
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
        SqlTransaction transaction;
        try
        {
            connection.Open();
            transaction = connection.BeginTransaction();
        }
        catch (Exception ex)
        {
            _loghelper.LogException("An exception occurred while attempting to process a batch", ex);
            return;
        }
        // Declared only after BeginTransaction succeeds, and disposed before the connection.
        using var _ = transaction;
        try
        {
            // The temp table must exist before the bulk copy fills it, and both steps must finish
            // before the insert and merge read from it.
            CreateTempTable(connection, transaction);
            BulkInsertReadings(connection, transaction, readings);
            InsertAndUpdateReadings(connection, transaction);
            transaction.Commit();
        }
        catch (Exception ex)
        {
            _loghelper.LogException("An exception occurred while attempting to process a batch", ex);
            try
            {
                transaction.Rollback();
            }
            catch (Exception ex2)
            {
                _loghelper.LogException("An exception occurred while attempting to process a batch", ex2);
            }
        }
    }

    /// <summary>
    /// ReadingType takes the collation of LiveReading.ReadingType so the MERGE join compares
    /// matching collations instead of the tempdb default. The index covers the MERGE partition and
    /// ordering columns.
    /// </summary>
    private void CreateTempTable(SqlConnection connection, SqlTransaction transaction)
    {
        using var command = new SqlCommand($"""
        CREATE TABLE #TempReadings (
           DeviceId UNIQUEIDENTIFIER,
           ExternalIdNumber BIGINT,
           ReadingTypeNum TINYINT,
           ReadingType NVARCHAR(48) COLLATE {_collation},
           DeviceIndex TINYINT,
           OccurredAt DATETIMEOFFSET(7),
           ReadingValue FLOAT,
           ServerUnit NVARCHAR(32),
           Unit TINYINT
        );

        CREATE INDEX IX_TempReadings_DeviceId_ReadingType_DeviceIndex_OccurredAt
        ON #TempReadings (DeviceId, ReadingType, DeviceIndex, OccurredAt);
        """, connection, transaction);

        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Copies the batch into an in-memory table whose columns and types match #TempReadings (byte
    /// to TINYINT, double to FLOAT). It then streams the rows in within the same transaction.
    /// Mappings are by name, so both sides must keep the same column names.
    /// </summary>
    private void BulkInsertReadings(SqlConnection connection, SqlTransaction transaction, List<ReadingDto> readings)
    {
        var dt = new DataTable();
        dt.Columns.Add("DeviceId", typeof(Guid));
        dt.Columns.Add("ExternalIdNumber", typeof(long));
        dt.Columns.Add("ReadingTypeNum", typeof(byte));
        dt.Columns.Add("ReadingType", typeof(string));
        dt.Columns.Add("DeviceIndex", typeof(byte));
        dt.Columns.Add("OccurredAt", typeof(DateTimeOffset));
        dt.Columns.Add("ReadingValue", typeof(double));
        dt.Columns.Add("ServerUnit", typeof(string));
        dt.Columns.Add("Unit", typeof(byte));

        readings.ForEach(reading =>
        {
            dt.Rows.Add(
            reading.DeviceId,
            reading.ExternalIdNumber,
            reading.ReadingTypeNum,
            reading.ReadingType,
            reading.DeviceIndex,
            reading.OccurredAt,
            reading.ReadingValue,
            reading.ServerUnit,
            reading.Unit);
        });

        using var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction);
        bulkCopy.DestinationTableName = "#TempReadings";
        bulkCopy.ColumnMappings.Add("DeviceId", "DeviceId");
        bulkCopy.ColumnMappings.Add("ExternalIdNumber", "ExternalIdNumber");
        bulkCopy.ColumnMappings.Add("ReadingTypeNum", "ReadingTypeNum");
        bulkCopy.ColumnMappings.Add("ReadingType", "ReadingType");
        bulkCopy.ColumnMappings.Add("DeviceIndex", "DeviceIndex");
        bulkCopy.ColumnMappings.Add("OccurredAt", "OccurredAt");
        bulkCopy.ColumnMappings.Add("ReadingValue", "ReadingValue");
        bulkCopy.ColumnMappings.Add("ServerUnit", "ServerUnit");
        bulkCopy.ColumnMappings.Add("Unit", "Unit");

        bulkCopy.WriteToServer(dt);
    }

    private void InsertAndUpdateReadings(SqlConnection connection, SqlTransaction transaction)
    {
        using var command = new SqlCommand(
        """
            INSERT INTO dbo.ReadingHistory (ExternalId, OccurredAt, ReadingValue, Unit, ReadingType, DeviceIndex)
            SELECT ExternalIdNumber, OccurredAt, ReadingValue, Unit, ReadingTypeNum, DeviceIndex
            FROM #TempReadings;

            DECLARE @now DATETIMEOFFSET(7) = GETUTCDATE();
            ;WITH RankedReadings AS (
                SELECT
                    OccurredAt,
                    ReadingValue,
                    ServerUnit,
                    DeviceId,
                    DeviceIndex,
                    ReadingType,
                    ROW_NUMBER() OVER (PARTITION BY DeviceId, ReadingType, DeviceIndex ORDER BY OccurredAt DESC) AS rn
                FROM
                    #TempReadings
            )
            MERGE INTO dbo.LiveReading AS target
            USING (
                SELECT t.OccurredAt, t.ReadingValue, t.ServerUnit, t.DeviceId, t.DeviceIndex, t.ReadingType
                FROM RankedReadings t
                WHERE t.rn = 1
            ) AS source
            ON (target.DeviceId = source.DeviceId AND target.ReadingType = source.ReadingType AND target.DeviceIndex = source.DeviceIndex)
            WHEN MATCHED THEN
                UPDATE SET OccurredAt = source.OccurredAt, Value = source.ReadingValue, Unit = source.ServerUnit, LastUpdatedBy = 'Embryx', LastUpdatedDate = @now
            WHEN NOT MATCHED BY TARGET THEN
                INSERT (DeviceId, DeviceIndex, ReadingType, OccurredAt, Value, Unit, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate)
                VALUES (source.DeviceId, source.DeviceIndex, source.ReadingType, source.OccurredAt, source.ReadingValue, source.ServerUnit, 'Embryx', @now, 'Embryx', @now);
        """, connection, transaction);

        command.ExecuteNonQuery();
    }
}
