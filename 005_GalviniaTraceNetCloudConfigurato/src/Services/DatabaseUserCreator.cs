/*
 * Creates a SQL Server login and maps it into a database by filling tokens in two fixed T-SQL
 * batches and running each batch through Dapper. Both batches check for an existing login or user
 * first, so repeat calls don't fail on duplicates. Errors never escape: the Try methods return
 * false with the exception message.
 */
using System;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Configurator.Interfaces;

namespace Galvinia.TraceNetCloud.Configurator.Services;

public class DatabaseUserCreator : IDatabaseUserCreator
{
    private const string CreateUserSql = @"
USE [master]
IF NOT EXISTS (SELECT * FROM [master].[dbo].[syslogins] WHERE [name] = '%NEWUSERTOKEN%')
BEGIN
	CREATE LOGIN [%NEWUSERTOKEN%] WITH PASSWORD=N'%PASSWORDTOKEN%', DEFAULT_DATABASE=[master], CHECK_EXPIRATION=OFF, CHECK_POLICY=OFF
END
";

    /// <summary>
    /// Reader and writer roles are added only when the user is new, while the EXECUTE grant on dbo
    /// runs on every call.
    /// </summary>
    private const string RegisterUserWithDatabaseSql = @"
USE [%DATABASETOKEN%]
IF NOT EXISTS (SELECT * FROM [sys].[database_principals] WHERE [name] = '%NEWUSERTOKEN%')
BEGIN
	CREATE USER [%NEWUSERTOKEN%]
    ALTER ROLE [db_datareader] ADD MEMBER [%NEWUSERTOKEN%]
    ALTER ROLE [db_datawriter] ADD MEMBER [%NEWUSERTOKEN%]
END
GRANT EXECUTE ON SCHEMA::dbo TO [%NEWUSERTOKEN%]
";

    public bool TryCreateUser(string connectionString, string userName, string password, out string errorMessage)
    {
        using var conn = new SqlConnection(connectionString);
        // Escaping depends on where the name lands: ']' is doubled for the bracketed identifier
        // and a single quote is doubled for quoted literals, so o'b]x becomes [o'b]]x] and
        // 'o''b]x'.
        var userIdentifier = userName.Replace("]", "]]");
        userName = userName.Replace("'", "''");
        password = password.Replace("'", "''");
        // The bracketed token is replaced first, so the later bare-token replace only reaches the
        // quoted occurrences.
        var scriptResult = CreateUserSql
            .Replace("[%NEWUSERTOKEN%]", $"[{userIdentifier}]")
            .Replace("%NEWUSERTOKEN%", userName)
            .Replace("%PASSWORDTOKEN%", password);
        try
        {
            conn.Execute(scriptResult);
            errorMessage = null;
            return true;
        }
        catch (Exception e)
        {
            errorMessage = e.Message;
            return false;
        }
    }

    public bool TryRegisterUserWithDatabase(string connectionString, string userName, string password, string databaseName, out string errorMessage)
    {
        using var conn = new SqlConnection(connectionString);
        var userIdentifier = userName.Replace("]", "]]");
        userName = userName.Replace("'", "''");
        password = password.Replace("'", "''");
        databaseName = databaseName.Replace("]", "]]");
        var scriptResult = RegisterUserWithDatabaseSql
            .Replace("[%NEWUSERTOKEN%]", $"[{userIdentifier}]")
            .Replace("%NEWUSERTOKEN%", userName)
            .Replace("%PASSWORDTOKEN%", password)
            .Replace("%DATABASETOKEN%", databaseName);
        try
        {
            conn.Execute(scriptResult);
            errorMessage = null;
            return true;
        }
        catch (Exception e)
        {
            errorMessage = e.Message;
            return false;
        }
    }
}
