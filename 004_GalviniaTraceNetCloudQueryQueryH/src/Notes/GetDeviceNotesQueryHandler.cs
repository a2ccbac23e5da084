/*
 * Loads every note for one device with Dapper and wraps the rows in a DeviceNotesView. The SQL
 * aliases CreatedDate and LastUpdatedDate to the UTC-suffixed property names so that Dapper maps
 * them by name onto DeviceNotesViewItem.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Notes
{
	public class GetDeviceNotesQueryHandler :
		IQueryHandler<GetDeviceNotesQuery, DeviceNotesView>
	{
		private readonly IConnectionStringProvider _connectionStringProvider;

		private const string Sql = "SELECT NoteId, NoteText, CreatedBy, CreatedDate AS CreatedDateUTC, LastUpdatedBy, LastUpdatedDate AS LastUpdatedDateUTC FROM dbo.Notes WHERE DeviceId = @deviceId";

		public GetDeviceNotesQueryHandler(IConnectionStringProvider connectionStringProvider)
		{
			_connectionStringProvider = connectionStringProvider;
		}

        public DeviceNotesView Handle(GetDeviceNotesQuery query)
        {
			using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

			// The anonymous object's DeviceId property supplies the @deviceId parameter. A device
			// with no notes yields an empty list inside the view.
			var devices = connection.Query<DeviceNotesViewItem>(Sql, new { query.DeviceId });

			return new DeviceNotesView
			{
				DeviceNotes = devices.ToList()
			};
		}
    }
}
