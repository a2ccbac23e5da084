using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;

/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController.CreateControllerBase" />
/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions.ICreateTCM18Service" />
public class CreateTCM18Service : CreateControllerBase, ICreateTCM18Service
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateTCM18Service"/> class.
    /// </summary>
    /// <param name="controllerBaseDependencies">The controller base dependencies.</param>
    public CreateTCM18Service(IControllerBaseDependencies controllerBaseDependencies)
        : base(controllerBaseDependencies)
    {
    }

    /// <summary>
    /// Creates the TCM18 Controller instance
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    /// <param name="address">The address.</param>
    /// <param name="startingCircuitNumber">The starting circuit.</param>
    /// <param name="circuitIds">The circuit identifiers.</param>
    public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address = 0, int? startingCircuitNumber = null, Dictionary<int, Guid> circuitIds = null)
    {

        // This is the only shown model that passes the extra base arguments. The circuit count is
        // null, the boolean flag is true, and the caller's circuitIds dictionary is forwarded as
        // given, even when it is null. What the flag and the dictionary control is decided in the
        // base, so keep the argument order when changing this call.
        DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber, null, true, circuitIds);
    }


    /// <summary>
    /// Gets the type of the controller.
    /// </summary>
    /// <value>
    /// The type of the controller.
    /// </value>
    public override DeviceType ControllerType => DeviceType.TCM18;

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
        TCM18.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);

}
