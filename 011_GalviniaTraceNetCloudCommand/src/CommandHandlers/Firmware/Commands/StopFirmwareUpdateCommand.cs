/*
 * Signal-only command with no data; its type alone selects StopFirmwareUpdateCommandHandler.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;

public class StopFirmwareUpdateCommand : ICommand
{}
