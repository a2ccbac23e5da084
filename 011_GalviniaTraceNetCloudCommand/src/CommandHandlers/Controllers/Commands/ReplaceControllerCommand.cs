/*
 * Command to replace an existing controller with another device type, carrying the new name and
 * the creation settings as a read-only view.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

// ReSharper disable CheckNamespace

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

// ReSharper enable CheckNamespace

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class ReplaceControllerCommand : ICommand
{
    public ReplaceControllerCommand(Guid controllerId, string controllerName, DeviceType newControllerType, Dictionary<DeviceCreationSettings, object?> deviceCreationSettings)
    {
        this.ControllerId = controllerId;
        this.ControllerName = controllerName;
        this.NewControllerType = newControllerType;
        // ReadOnlyDictionary wraps the caller's dictionary rather than copying it, so later
        // changes to that dictionary show through; a null argument throws ArgumentNullException.
        this.DeviceCreationSettings = new(deviceCreationSettings);
    }

    public Guid ControllerId { get; }
        
    public string ControllerName { get; }
        
    public DeviceType NewControllerType { get;  }
        
    public ReadOnlyDictionary<DeviceCreationSettings, object?> DeviceCreationSettings { get; }
}
