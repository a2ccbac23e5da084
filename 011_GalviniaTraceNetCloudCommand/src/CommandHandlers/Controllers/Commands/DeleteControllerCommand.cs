using Galvinia.TraceNetCloud.Core.Cqrs;

// ReSharper disable CheckNamespace

using System;

// ReSharper enable CheckNamespace

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

/// <summary>
/// Identifies the controller to delete by its device id.
/// </summary>
public record DeleteControllerCommand(Guid ControllerDeviceId): ICommand;
