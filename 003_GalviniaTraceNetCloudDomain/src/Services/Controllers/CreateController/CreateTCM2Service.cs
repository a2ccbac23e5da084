using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;

/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController.CreateControllerBase" />
/// <seealso cref="ICreateTCM2Service" />
public class CreateTCM2Service : CreateControllerBase, ICreateTCM2Service
{
    /// <summary>
    /// The base takes all shared creation dependencies, and this class adds no state of its own.
    /// </summary>
    public CreateTCM2Service(IControllerBaseDependencies controllerBaseDependencies) : base(controllerBaseDependencies)
    {
    }
    /// <summary>
    /// Creates the TCM2 Controller instance
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    /// <param name="address">The address.</param>
    /// <param name="startingCircuitNumber">The starting circuit.</param>
    public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address = 0, int? startingCircuitNumber = null)
    {

        // The address defaults to 0 and the starting circuit number to null. Both go unchanged to
        // the base, which creates the TCM2 record. DefaultCircuitSettings is empty, so no settings
        // are seeded on its circuits.
        DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
    }


    /// <summary>
    /// Gets the type of the controller.
    /// </summary>
    /// <value>
    /// The type of the controller.
    /// </value>
    public override DeviceType ControllerType => DeviceType.TCM2;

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
        TCM2.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);

}
