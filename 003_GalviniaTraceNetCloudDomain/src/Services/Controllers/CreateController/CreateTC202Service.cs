using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;

/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController.CreateControllerBase" />
/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions.ICreateTC202Service" />
public class CreateTC202Service : CreateControllerBase, ICreateTC202Service
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateTC202Service"/> class.
    /// </summary>
    /// <param name="controllerBaseDependencies">The controller base dependencies.</param>
    public CreateTC202Service(IControllerBaseDependencies controllerBaseDependencies)
        : base(controllerBaseDependencies)
    {

    }
    /// <summary>
    /// Creates the TC202 Controller instance
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    /// <param name="address">The address.</param>
    /// <param name="startingCircuitNumber">The starting circuit number.</param>
    public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address = 0, int? startingCircuitNumber = null)
    {

        // TC202 follows the same shape as TC101: the address defaults to 0, and a null starting
        // circuit number is left for the base to resolve. DefaultCircuitSettings is empty, so this
        // model seeds no circuit settings when it creates circuits.
        DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
    }

    /// <summary>
    /// Gets the type of the controller.
    /// </summary>
    /// <value>
    /// The type of the controller.
    /// </value>
    public override DeviceType ControllerType => DeviceType.TC202;

    /// <summary>
    /// Gets the default circuit settings.
    /// </summary>
    public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();

    /// <summary>
    /// Creates the new controller.
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="externalId">The external identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName) =>
        TC202.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);

}
