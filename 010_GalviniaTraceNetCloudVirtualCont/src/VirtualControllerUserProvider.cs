using System;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.VirtualControllerServer
{
    /// <summary>
    /// Provides a fixed username to indicate that a change was initiated by the virtual controller server.
    /// </summary>
    public class VirtualControllerUserProvider : IUserProvider
    {
        /// <summary>
        /// Fixed name marking changes as made by this server.
        /// </summary>
        public string GetUserName() => "vcs";

        /// <summary>
        /// Any attempt to set the user throws, so callers must not assume the name is writable.
        /// </summary>
        public void SetUserName(string username) => throw new InvalidOperationException("This user name is ReadOnly");
    }
}
