/*
 * Immutable command describing a controller to create under a parent, with its id, name, device
 * type and optional creation settings. The two constructors differ in whether a network device id
 * is supplied, and both let the caller turn off circuit creation.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

// ReSharper disable CheckNamespace

using System;

// ReSharper enable CheckNamespace
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class AddNewControllerCommand : ICommand
{
    /// <summary>
    /// Starts as true, but each constructor overwrites it from its createCircuits argument, which
    /// also defaults to true.
    /// </summary>
    public bool CreateCircuits { get; } = true;

    public AddNewControllerCommand(Guid controllerId, Guid parentId, Guid networkDeviceId, string controllerName, DeviceType controllerTypeCode, Dictionary<DeviceCreationSettings, object> creationSettings = null, bool createCircuits = true)
    {
        this.ControllerId = controllerId;
        this.ParentId = parentId;
        this.NetworkDeviceId = networkDeviceId;
        this.ControllerName = controllerName;
        this.ControllerTypeCode = controllerTypeCode;
        this.CreationSettings = creationSettings;
        CreateCircuits = createCircuits;
    }

    /// <summary>
    /// NetworkDeviceId is not set here, so it stays Guid.Empty; creationSettings has no default in
    /// this overload but may still be null.
    /// </summary>
    public AddNewControllerCommand(Guid controllerId, Guid parentId, string controllerName, DeviceType controllerTypeCode, Dictionary<DeviceCreationSettings, object> creationSettings, bool createCircuits = true)
    {
        this.ControllerId = controllerId;
        this.ParentId = parentId;
        this.ControllerName = controllerName;
        this.ControllerTypeCode = controllerTypeCode;
        this.CreationSettings = creationSettings;
        CreateCircuits = createCircuits;
    }

    public Guid ControllerId { get; }
    public Guid ParentId { get; }
    public Guid NetworkDeviceId { get; }
    public string ControllerName { get; }
    public DeviceType ControllerTypeCode { get; }
    /// <summary>
    /// Holds the caller's dictionary reference, and is null when the first constructor's default is
    /// used.
    /// </summary>
    public Dictionary<DeviceCreationSettings, object> CreationSettings { get; }
}
