/*
 * Checks whether SQL Server connections can be opened and turns any failure into a readable
 * message instead of an exception. With no argument, it reads the DefaultConnection,
 * TraceNetIdentityContextConnection and OpcDataConnection strings from the settings provider. It
 * opens them in turn, nested so that each is tried only after the previous one has opened. With an
 * argument, it opens just that one string. Every string is passed through Decrypt and given a
 * three-second connection timeout.
 */
using Microsoft.Data.SqlClient;
using System;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Extensions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork
{
    public class ConnectionStringTester : IConnectionStringTester
    {
        private readonly IGenesisServerSettingsProvider _genesisServerSettingsProvider;

        public ConnectionStringTester(IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            _genesisServerSettingsProvider = genesisServerSettingsProvider;
        }

        /// <summary>
        /// Returns true with errorMessage left null when every attempted open succeeds. Otherwise
        /// it returns false with the message for the first failure, because the first exception
        /// ends the whole try block.
        /// </summary>
        public bool TryTestConnectionString(out string errorMessage, string connectionString = null)
        {
            errorMessage = null;

            try
            {
                if (connectionString is null)
                {
                    // The appended Connection Timeout limits each open attempt to about three
                    // seconds, so an unreachable server fails quickly.
                    connectionString = _genesisServerSettingsProvider.GetAppSettings().ConnectionStrings.DefaultConnection.Decrypt() + ";Connection Timeout=3";
                    using (SqlConnection databaseConnection = new SqlConnection(connectionString))
                    {
                        databaseConnection.Open();

                        connectionString = _genesisServerSettingsProvider.GetAppSettings().ConnectionStrings.TraceNetIdentityContextConnection.Decrypt() + ";Connection Timeout=3";
                        using (SqlConnection identityConnection = new SqlConnection(connectionString))
                        {
                            identityConnection.Open();

                            connectionString = _genesisServerSettingsProvider.GetAppSettings().ConnectionStrings.OpcDataConnection.Decrypt() + ";Connection Timeout=3";
                            using (SqlConnection opcDataConnection = new SqlConnection(connectionString))
                            {
                                opcDataConnection.Open();
                            }
                        }
                    }
                }
                else
                {
                    // A caller-supplied string is also passed through Decrypt, so it is expected
                    // in the same form as the stored settings.
                    using (SqlConnection databaseConnection = new SqlConnection(connectionString.Decrypt() + ";Connection Timeout=3"))
                    {
                        databaseConnection.Open();
                    }
                }
            }
            catch (SqlException sqlError)
            {
                // Known SqlException numbers map to fixed hints. Any other number is shown in
                // brackets; for example, 53 gives "[53] - Error connecting. Ensure
                // permissions...".
                switch (sqlError.Number)
                {
                    case -1: // ServerNotFoundError
                        errorMessage = "Could not find database server. Ensure server name is correct.";
                        break;
                    case 233: // ConnectionOpenedFailedError
                        errorMessage = "Couldn't authenticate. Ensure username, password and catalog are correct.";
                        break;
                    case 4060: // ConnectionOpenedFailedWithInvalidInitialCatalogError
                        errorMessage = "Database server found. Catalog name could not be found.";
                        break;
                    case 18456: // ConnectionOpenedFailedForInvalidUsernamePasswordError
                        errorMessage = "Database server found. Incorrect Username or Password.";
                        break;
                    case -2146893019: // ConnectionFailedForEncryption
                        errorMessage = "Could not establish an encrypted connection with SQL." + Environment.NewLine
                            + "Please update the certificate chain with one provided by a trusted authority.";
                        break;
                    default:
                        errorMessage =
                            $"[{sqlError.Number}] - Error connecting. Ensure permissions and database details are correct." + Environment.NewLine;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Every other exception type lands here with its Message appended, so nothing
                // thrown inside the try block escapes the method.
                errorMessage = "An unexpected error occurred: " + ex.Message;
            }

            return errorMessage is null;
        }
    }
}
