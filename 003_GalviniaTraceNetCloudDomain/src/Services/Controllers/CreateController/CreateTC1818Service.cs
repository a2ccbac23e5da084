using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;

/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController.CreateControllerBase" />
/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions.ICreateTC1818Service" />
public class CreateTC1818Service : CreateControllerBase, ICreateTC1818Service
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CreateTC1818Service"/> class.
    /// </summary>
    /// <param name="controllerBaseDependencies">The controller base dependencies.</param>
    public CreateTC1818Service(IControllerBaseDependencies controllerBaseDependencies) : base(controllerBaseDependencies)
    {
    }

    /// <summary>
    /// Creates the TC1818 Controller instance
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    /// <param name="address">The address.</param>
    /// <param name="singleRead">if set to <c>true</c> [single read].</param>
    /// <param name="startingCircuitNumber">The starting circuit.</param>
    /// <param name="circuitIds">The circuit identifiers.</param>
    public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address = 0, bool singleRead = false, int? startingCircuitNumber = null, Dictionary<int, Guid> circuitIds = null)
    {
        // SingleRead has to be set before DoCreateController. Both ControllerType and
        // CreateNewController read it during creation, so setting it afterwards would build a
        // plain TC1818. The value stays on this instance and is replaced on every call.
        SingleRead = singleRead;

        // As in TCM18, the caller's circuitIds are forwarded so the circuits get the requested ids.
        DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber, circuitIds: circuitIds);

    }

    /// <summary>
    /// This flag picks between the TC1818 and TC1818_SR device types and entity classes. Because it
    /// is instance state, one service instance used by concurrent callers could mix the two.
    /// </summary>
    private bool SingleRead { get; set; }



    /// <summary>
    /// Gets the type of the controller.
    /// </summary>
    /// <value>
    /// The type of the controller.
    /// </value>
    public override DeviceType ControllerType => SingleRead ? DeviceType.TC1818_SR : DeviceType.TC1818;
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
        SingleRead
            ? TC1818_SR.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName)
            : TC1818.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);

}
