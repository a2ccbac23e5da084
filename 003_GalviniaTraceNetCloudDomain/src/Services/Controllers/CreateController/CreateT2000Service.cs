using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;

/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController.CreateControllerBase" />
/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions.ICreateT2000Service" />
public class CreateT2000Service : CreateControllerBase, ICreateT2000Service
{
    /// <summary>
    /// Provides the ability to modify domain events on demand.
    /// </summary>
    private readonly IModifyDomainEvents _domainEventModifier;

    /// <summary>
    /// Initializes a new instance of the <see cref="CreateT2000Service"/> class.
    /// </summary>
    /// <param name="controllerBaseDependencies">The controller base dependencies.</param>
    /// <param name="domainEventModifier">Provides the ability to modify domain events on demand.</param>
    public CreateT2000Service(IControllerBaseDependencies controllerBaseDependencies, IModifyDomainEvents domainEventModifier)
        : base(controllerBaseDependencies)
    {
        // Kept so the events raised while this controller is being created can be adjusted after
        // the base has finished. Without it the default relay circuit would trigger child creation
        // like any other circuit.
        _domainEventModifier = domainEventModifier;
    }
    /// <summary>
    /// Creates the T2000 Controller instance
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    /// <param name="numberOfCircuits">The number of circuits.</param>
    /// <param name="address">The address.</param>
    public void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int? numberOfCircuits, int address = 0)
    {
        // The starting circuit number is fixed at 1 here, and the number of circuits is passed on
        // as given. This is the only shown model that supplies a circuit count. The relay's
        // default settings, power output Off and fuse limit 0, come from DefaultCircuitSettings.
        DoCreateController(controllerId, panelId, networkDeviceId, controllerName, address, 1, numberOfCircuits);

        //The T2000 contains a Relay (Circuit) that is installed by default.  We don't want to invoke the kafka
        //back into TraceNet to create a child circuit for this type of controller!
        _domainEventModifier.ModifyDomainEvents(e =>
        {
            // This must run after DoCreateController, because the circuit created events only
            // exist once the base has raised them. Only CircuitCreatedEvent instances are changed;
            // every other pending event passes through untouched.
            if (e is CircuitCreatedEvent createdEvent) 
                createdEvent.TriggerAddChild = false;
        });
    }


    /// <summary>
    /// Gets the type of the controller.
    /// </summary>
    /// <value>
    /// The type of the controller.
    /// </value>
    public override DeviceType ControllerType => DeviceType.T2000;

    /// <summary>
    /// Gets the default circuit settings.
    /// </summary>
    public override IEnumerable<CircuitSetting> DefaultCircuitSettings =>
        new List<CircuitSetting>
        {
            new(EmbryxCircuitSetting.PowerState, "", CircuitPowerStateSetting.Disabled.ToString(), CircuitPowerStateSetting.Disabled.ToString(), 0),
            new(EmbryxCircuitSetting.RelayFusePctLimit, "", "0", "0", 0)
        };

    /// <summary>
    /// Creates the new controller.
    /// </summary>
    /// <param name="controllerId">The controller identifier.</param>
    /// <param name="externalId">The external identifier.</param>
    /// <param name="panelId">The panel identifier.</param>
    /// <param name="networkDeviceId">The network device identifier.</param>
    /// <param name="controllerName">Name of the controller.</param>
    protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName) =>
        T2000.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);
}
