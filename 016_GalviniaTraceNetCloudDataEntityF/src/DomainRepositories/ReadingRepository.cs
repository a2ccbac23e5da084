/*
 * Writes device readings with hand-written SQL through the raw executor, not through tracked
 * entities. Insert always adds a row to ReadingHistory. It then updates or adds the device's
 * LiveReading row, keyed by device, reading type and device index, but only when an active Device
 * has that external id. The two remove methods delete LiveReading rows, either all rows of a
 * device or the one row for a given type and index.
 */
using System;
using System.Globalization;
using ServiceStack;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Readings;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Microsoft.Data.SqlClient;


namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class ReadingRepository : IReadingRepository
    {
        private readonly IEfRawSqlExecutor _rawSqlExecutor;

        //language=sql
        private const string SqlRemoveFromLive = "delete from LiveReading where DeviceId = @deviceId";

        //language=sql
        public const string SqlInsertReading = @"
INSERT INTO [dbo].[ReadingHistory] ([ExternalId], [OccurredAt], [ReadingValue], [Unit], [ReadingType], [DeviceIndex])
VALUES (@ExternalId, @OccurredAt, @Value, @Unit, @ReadingType, @DeviceIndex)

DECLARE @deviceId uniqueidentifier = (SELECT TOP(1) DeviceId FROM dbo.Device WHERE ExternalId = @ExternalIdString AND EndDate IS NULL)
IF @deviceId IS NOT NULL
BEGIN
    MERGE dbo.LiveReading AS target
    USING (SELECT @deviceId AS DeviceId, @ReadingTypeString AS ReadingType, @DeviceIndex AS DeviceIndex) AS source
    ON (target.DeviceId = source.DeviceId AND target.ReadingType = source.ReadingType AND target.DeviceIndex = source.DeviceIndex)
    WHEN MATCHED AND target.OccurredAt <= @OccurredAt THEN 
        UPDATE SET target.OccurredAt = @OccurredAt, target.Value = @Value, target.Unit = @UnitString, target.LastUpdatedBy = 'Embryx', target.LastUpdatedDate = @CreatedDate
    WHEN NOT MATCHED THEN
        INSERT (DeviceId, OccurredAt, Value, Unit, ReadingType, DeviceIndex, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate)
        VALUES (@deviceId, @OccurredAt, @Value, @UnitString, @ReadingTypeString, @DeviceIndex, 'Embryx', @CreatedDate, 'Embryx', @CreatedDate);
END
";

        public ReadingRepository(IEfRawSqlExecutor rawSqlExecutor)
        {
            _rawSqlExecutor = rawSqlExecutor;
        }

        public void Insert(Reading newReading)
        {
            // The MERGE overwrites a live row only when its OccurredAt is not later than the new
            // reading, so an older reading that arrives late still lands in history but leaves the
            // live value as it is.
            _rawSqlExecutor.ExecuteSqlRaw(SqlInsertReading,
                new SqlParameter("@OccurredAt", newReading.OccurredAt),
                new SqlParameter("@CreatedDate", DateTimeOffset.UtcNow),
                new SqlParameter("@ExternalId", newReading.ExternalId.IsNullOrEmpty() ? 0 : long.Parse(newReading.ExternalId, NumberStyles.AllowHexSpecifier)),
                new SqlParameter("@ExternalIdString", (object)newReading.ExternalId ?? DBNull.Value),
                new SqlParameter("@Value", newReading.Value),
                new SqlParameter("@Unit", newReading.ServerUnit),
                new SqlParameter("@UnitString", newReading.ServerUnit.ServerString() ?? (object)DBNull.Value),
                new SqlParameter("@ReadingType", newReading.Type),
                new SqlParameter("@ReadingTypeString", newReading.Type.ToString()),
                new SqlParameter("@DeviceIndex", newReading.DeviceIndex)
                );
        }

        /// <summary>
        /// Deletes every live row of the device, whatever its type or index.
        /// </summary>
        public void RemoveDeactivatedLiveReading(Guid deviceId)
        {
            _rawSqlExecutor.ExecuteSqlRaw(SqlRemoveFromLive,
                new SqlParameter("@deviceId", deviceId));
        }

        public void RemoveLiveReadingOfType(Guid deviceId, EmbryxReadingType readingType, int deviceIndex)
        {

            //language=sql
            const string sqlRemove = @"delete from LiveReading where DeviceId = @DeviceId AND ReadingType = @ReadingTypeString AND DeviceIndex = @DeviceIndex";
            // Removes only the live row that matches all three keys, comparing the type by its
            // enum name, which is the same form Insert writes to LiveReading.
            _rawSqlExecutor.ExecuteSqlRaw(sqlRemove,
                new SqlParameter("@DeviceId", deviceId),
                new SqlParameter("@ReadingTypeString", readingType.ToString()),
                new SqlParameter("@DeviceIndex", deviceIndex));
        }
    }
}
