/*
 * Supplies the fixed user name "Dalrevik" through IUserProvider.
 */
using System;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.Dalrevik;

public class EmbryxUserProvider : IUserProvider
{
    public string GetUserName()
    {
        return "Dalrevik";
    }

    public void SetUserName(string username)
    {
        throw new NotImplementedException();
    }
}
