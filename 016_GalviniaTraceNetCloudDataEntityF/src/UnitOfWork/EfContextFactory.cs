/*
 * Creates the runtime EFContext. Each GetContext call builds fresh SQL Server options from the
 * provider's decrypted connection string and returns a new context bound to the injected user
 * provider. Nothing is cached, so each caller gets its own context to own and dispose.
 */
using Microsoft.EntityFrameworkCore;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.Utility;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using DesignTimeDbContextFactory = Galvinia.TraceNetCloud.Data.EntityFramework.DesignTimeDbContextFactory;
using EFContext = Galvinia.TraceNetCloud.Data.EntityFramework.EFContext;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork
{
    public class EfContextFactory : IEfContextFactory
    {
        private readonly IConnectionStringProvider _connectionStringProvider;
        private readonly IUserProvider _userProvider;

        public EfContextFactory(IConnectionStringProvider connectionStringProvider, IUserProvider userProvider)
        {
            _connectionStringProvider = connectionStringProvider;
            _userProvider = userProvider;
        }

        public EFContext GetContext()
        {
            return CreateContext();
        }
        private EFContext CreateContext()
        {
            var decryptedConnString = _connectionStringProvider.DecryptedGenesisServerConnectionString;

            var options = new DbContextOptionsBuilder<EFContext>();
            // Unlike DesignTimeDbContextFactory, this sets no command timeout or retry strategy,
            // so the SQL Server provider defaults apply.
            options.UseSqlServer(decryptedConnString);
            

            return new EFContext(options.Options, _userProvider);
        }
    }
}
