/*
 * Loads every Iso row stored for one device and attaches the image and thumbnail bytes fetched
 * from the file repository for each row. Rows come from dbo.Iso through Dapper, and each is copied
 * into a new item carrying the downloaded bytes. The items are wrapped in an IsoDetailView, and
 * when the device has no rows the handler returns null rather than an empty view.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Views;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Isos
{
    public class GetIsoByDeviceIdQueryHandler(
        IConnectionStringProvider connectionStringProvider,
        IFileRepository fileRepository)
        : IQueryHandler<GetIsoByDeviceIdQuery, IsoDetailView>
    {
        private readonly IConnectionStringProvider _connectionStringProvider = connectionStringProvider;
        private readonly IFileRepository _fileRepository = fileRepository;

        private const string Sql = @"SELECT IsoId, DeviceId, IsoName, IsoFilePath, IsoThumbnailPath FROM dbo.Iso WHERE DeviceId = @deviceId";

        public IsoDetailView Handle(GetIsoByDeviceIdQuery query)
        {
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

            var isos = connection.Query<IsoDetailViewItem>(Sql, new { deviceId = query.DeviceId }).ToList();
            if (isos != null && isos.Any())
            {
                // Select is deferred, so the two downloads per row run only when the collection
                // expression below materializes the sequence, once each.
                IEnumerable<IsoDetailViewItem> isoDetails = isos.Select(i => new IsoDetailViewItem
                {
                    IsoId = i.IsoId,
                    DeviceId = i.DeviceId,
                    IsoName = i.IsoName,
                    IsoImage = GetIsoByte(i.IsoFilePath),
                    IsoThumbnail = GetIsoByte(i.IsoThumbnailPath)
                });

                return new IsoDetailView
                {
                    Isos = [.. isoDetails]
                };
            }
            return null;
        }

        private byte[] GetIsoByte(string isoFile)
        {
            var fileBytes = _fileRepository.Download(isoFile);
            // A null download result gives null bytes instead of an exception.
            return fileBytes?.ToArray();
        }
    }
}
