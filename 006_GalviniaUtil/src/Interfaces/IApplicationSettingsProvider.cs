/*
 * Exposes the receiver service settings through a single read-only property.
 */
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.Util.Interfaces
{
    public interface IApplicationSettingsProvider
    {
        IReceiverServiceSettings ReceiverServiceSettings { get; }
    }
}
