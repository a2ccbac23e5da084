/*
 * Supplies the fixed user name "HealthMonitor" to code that asks for the current user; setting a
 * name throws.
 */
using System;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.HealthMonitor
{
    public class HealthMonitorUserProvider : IUserProvider
    {
        public string GetUserName()
        {
            return "HealthMonitor";
        }

        public void SetUserName(string username)
        {
            throw new NotSupportedException();
        }
    }
}
