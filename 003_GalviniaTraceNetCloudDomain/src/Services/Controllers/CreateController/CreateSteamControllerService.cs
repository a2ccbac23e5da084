using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;

/// <summary>
/// The Steam controller
/// </summary>
/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController.CreateControllerBase" />
/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions.ICreateSteamControllerService" />
public class CreateSteamControllerService : CreateControllerBase, ICreateSteamControllerService
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateSteamControllerService"/> class.
    /// </summary>
    /// <param name="controllerBaseDependencies">The controller base dependencies.</param>
    public CreateSteamControllerService(IControllerBaseDependencies controllerBaseDependencies)
        : base(controllerBaseDependencies)
    {

    }


    /// <summary>
    /// Gets the type of the controller.
    /// </summary>
    /// <value>
    /// The type of the controller.
    /// </value>
    public override DeviceType ControllerType => DeviceType.SteamController;

    /// <summary>
    /// Gets the default circuit settings.
    /// </summary>
    public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();


    /// <summary>
    /// Creates the SteamController instance
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    /// <param name="address">The address.</param>
    /// <param name="startingCircuitNumber">The starting circuit.</param>
    public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address, int? startingCircuitNumber = null)
    {

        // Passes the caller's address and starting circuit number straight to the base, which owns
        // record creation, circuit layout and defaults. A null starting circuit number is left for
        // the base to resolve. The Steam model adds no default circuit settings, so its circuits
        // start with none.
        DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
    }

    /// <summary>
    /// Creates the new controller.
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="externalId">The external identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName) =>
        SteamController.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);

}
