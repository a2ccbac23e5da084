/*
 * Request with no data; its type alone identifies what is asked.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;

public class RefreshSiteIdCommand : ICommand
{
}
