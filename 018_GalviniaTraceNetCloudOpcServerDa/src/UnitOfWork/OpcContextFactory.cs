/*
 * Builds a new SQL Server OpcContext on every request, using the decrypted OPC connection string
 * and the injected user provider. No command timeout is set here, so the provider default applies,
 * unlike in the design-time factory.
 */
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork
{
    public class OpcContextFactory : IOpcContextFactory
    {
        private readonly IConnectionStringProvider _connectionStringProvider;
        private readonly IUserProvider _userProvider;

        public OpcContextFactory(IConnectionStringProvider connectionStringProvider, IUserProvider userProvider)
        {
            _connectionStringProvider = connectionStringProvider;
            _userProvider = userProvider;
        }

        /// <summary>
        /// Each call returns a fresh context that the caller owns and must dispose, as
        /// OpcUnitOfWork does.
        /// </summary>
        public OpcContext GetContext()
        {
            return CreateContext();
        }

        private OpcContext CreateContext()
        {
            var optionsBuilder = new DbContextOptionsBuilder<OpcContext>();
            optionsBuilder.UseSqlServer(_connectionStringProvider.DecryptedOpcServerConnectionString);

            return new OpcContext(optionsBuilder.Options, _userProvider);
        }
    }
}
