/*
 * Empty marker query whose only use is to pick the firmware file handler.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Firmware.Queries
{
    public class GetFirmwareFilesQuery : IQuery
    {
    }
}
