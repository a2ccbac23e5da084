/*
 * Loads one Iso row by its id, then fills its image and thumbnail bytes from the file repository
 * on the same object Dapper mapped, returning null when no row matches.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Isos
{
    public class GetIsoDetailQueryHandler(
        IConnectionStringProvider connectionStringProvider,
        IFileRepository fileRepository)
        : IQueryHandler<GetIsoDetailQuery, IsoDetailViewItem>
    {
        private readonly IConnectionStringProvider _connectionStringProvider = connectionStringProvider;
        private readonly IFileRepository _fileRepository = fileRepository;
        private const string Sql = @"SELECT IsoId, DeviceId, IsoName, IsoFilePath, IsoThumbnailPath FROM dbo.Iso WHERE IsoId = @isoId";

        public IsoDetailViewItem Handle(GetIsoDetailQuery query)
        {
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

            // SingleOrDefault throws if more than one row carries the same IsoId, and gives null
            // when none does.
            var iso = connection.Query<IsoDetailViewItem>(Sql, new { isoId = query.IsoId }).SingleOrDefault();

            if (iso == null)
            {
                return null;
            }

            // Image and thumbnail are downloaded one after the other, and a null result from
            // either leaves that byte array null.
            var fileBytes = _fileRepository.Download(iso.IsoFilePath);
            iso.IsoImage = fileBytes?.ToArray();

            fileBytes = _fileRepository.Download(iso.IsoThumbnailPath);
            iso.IsoThumbnail = fileBytes?.ToArray();

            return iso;
        }
    }
}
