/*
 * Gives the EF contexts built by DatabaseMigrator a fixed user name, DbUpdater, to run migrations
 * under.
 */
using System;
using Galvinia.TraceNetCloud.Configurator.Forms;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.Configurator.Models;

public class DbUpdaterUserProvider : IUserProvider
{
    public string GetUserName() => "DbUpdater";
    public void SetUserName(string username) => throw new NotImplementedException();
}
