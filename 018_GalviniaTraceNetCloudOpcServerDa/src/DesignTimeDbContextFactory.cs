/*
 * Supplies the EF Core design-time tools with an OpcContext built from the decrypted OPC server
 * connection string. It also defines a fixed user identity for contexts created this way.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF
{
    internal class DesignTimeDbContextFactory : IDesignTimeDbContextFactory<OpcContext>
    {
        public OpcContext CreateDbContext(string[] args)
        {
            var config = new ConnectionStringProvider(new GenesisServerSettingsProvider());

            var builder = new DbContextOptionsBuilder<OpcContext>();

            var connectionString = config.DecryptedOpcServerConnectionString;
            builder.UseSqlServer(connectionString, b =>
            {
                // CommandTimeout is in seconds, so 6000 gives each command up to 100 minutes; the
                // runtime factory sets no timeout and keeps the default.
                b.CommandTimeout(6000);
            });

            return new OpcContext(builder.Options, new GenesisOpcServerUserProvider());
        }
    }

    /// <summary>
    /// Reports a constant user name and rejects any attempt to change it with
    /// NotSupportedException.
    /// </summary>
    public class GenesisOpcServerUserProvider : IUserProvider
    {
        public string GetUserName()
        {
            return "GenesisOpcServer";
        }

        public void SetUserName(string username)
        {
            throw new System.NotSupportedException();
        }
    }
}
