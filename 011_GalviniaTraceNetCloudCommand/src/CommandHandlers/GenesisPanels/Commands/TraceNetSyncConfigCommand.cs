/*
 * Record of a bridge id and a MemoryStream; record equality compares the stream by reference.
 */
using System.IO;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;

public record TraceNetSyncConfigCommand(Guid BridgeId, MemoryStream MemoryStream) : ICommand;
