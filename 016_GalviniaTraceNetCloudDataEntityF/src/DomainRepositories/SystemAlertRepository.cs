/*
 * Records system alerts with one raw SQL batch run on the database of the current EF context.
 * Every call appends a history row to SystemAlert. When an associated item is given, a MERGE also
 * creates or updates the LiveSystemAlert row for that item and alert type, so that table keeps one
 * latest row per pair. Enum values are stored as their names.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.SystemAlerts;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class SystemAlertRepository : ISystemAlertRepository
    {
        private IEfContextProvider _contextProvider;
        private IUserProvider _userProvider;

        /// <summary>
        /// Both MERGE branches write CreatedDate and CreatedBy into the last-updated columns. The
        /// semicolon that ends the MERGE statement is required by T-SQL.
        /// </summary>
        private const string _sql = @"
INSERT INTO [dbo].[SystemAlert] ([SystemAlertType],[AssociatedItem],[SystemAlertState],[SystemAlertSeverity],[OccurredAt],[CreatedBy],[CreatedDate])
VALUES (@SystemAlertType, @AssociatedItem, @SystemAlertState, @SystemAlertSeverity, @OccurredAt, @CreatedBy, @CreatedDate)

IF @AssociatedItem IS NOT NULL
BEGIN
    MERGE dbo.LiveSystemAlert AS target
    USING (SELECT @AssociatedItem AS AssociatedItem, @SystemAlertType AS SystemAlertType) AS source
    ON (target.AssociatedItem = source.AssociatedItem AND target.SystemAlertType = source.SystemAlertType)
    WHEN MATCHED THEN
        UPDATE SET OccurredAt = @OccurredAt, SystemAlertState = @SystemAlertState, SystemAlertSeverity = @SystemAlertSeverity, LastUpdatedBy = @CreatedBy, LastUpdatedDate = @CreatedDate
    WHEN NOT MATCHED THEN
        INSERT (SystemAlertType,AssociatedItem,SystemAlertState,SystemAlertSeverity,OccurredAt,CreatedBy,CreatedDate, LastUpdatedBy, LastUpdatedDate)
        VALUES (@SystemAlertType, @AssociatedItem, @SystemAlertState, @SystemAlertSeverity, @OccurredAt, @CreatedBy, @CreatedDate, @CreatedBy, @CreatedDate);
END";

        public SystemAlertRepository(IEfContextProvider contextProvider, IUserProvider userProvider)
        {
            _contextProvider = contextProvider;
            _userProvider = userProvider;
        }

        public void Insert(SystemAlert newSystemAlertState)
        {
            // A SqlParameter whose value is null is not sent as SQL NULL, so the null associated
            // item and a null user name become DBNull.Value.
            var parameters = new[]
            {
                new SqlParameter("@AssociatedItem", (object)newSystemAlertState.AssociatedItem ?? DBNull.Value),
                new SqlParameter("@SystemAlertType", newSystemAlertState.SystemAlertType.ToString()),
                new SqlParameter("@SystemAlertState", newSystemAlertState.SystemAlertState.ToString()),
                new SqlParameter("@SystemAlertSeverity", newSystemAlertState.SystemAlertSeverity.ToString()),
                new SqlParameter("@OccurredAt", newSystemAlertState.OccurredAt),
                new SqlParameter("@CreatedDate", DateTimeOffset.UtcNow),
                new SqlParameter("@CreatedBy", (object)_userProvider.GetUserName() ?? DBNull.Value)
            };

            // ExecuteSqlRaw runs at once, outside change tracking and apart from any SaveChanges,
            // and the affected row count it returns is discarded.
            _ = _contextProvider.CurrentContext
                .Database
                .ExecuteSqlRaw(_sql, parameters);
        }
    }
}
