using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;

/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController.CreateControllerBase" />
/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions.ICreateTC201Service" />
public class CreateTC201Service : CreateControllerBase, ICreateTC201Service
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateTC201Service"/> class.
    /// </summary>
    /// <param name="controllerBaseDependencies">The controller base dependencies.</param>
    public CreateTC201Service(IControllerBaseDependencies controllerBaseDependencies) : base(controllerBaseDependencies)
    {
    }

    /// <summary>
    /// Creates the TC201 Controller instance
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    /// <param name="address">The address.</param>
    public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address = 0)
    {

        // TC201 passes only the address. The starting circuit number and every later argument use
        // the base defaults, so callers cannot pick a starting circuit for this model. It adds no
        // default circuit settings.
        DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address);
    }


    /// <summary>
    /// Gets the type of the controller.
    /// </summary>
    /// <value>
    /// The type of the controller.
    /// </value>
    public override DeviceType ControllerType => DeviceType.TC201;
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
        TC201.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);
}
