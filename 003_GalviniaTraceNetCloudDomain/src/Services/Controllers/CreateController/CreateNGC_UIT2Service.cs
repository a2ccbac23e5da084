/*
 * Creates NGC30 module controllers on a panel from a card-slot string such as "1-4,9", making one
 * module for each slot the requested circuits fall into, or adding circuits to a slot's existing
 * module instead. CreateController parses the string into a map from circuit number to slot. It
 * then loops over the distinct slots and sets currentSlot before handling each one. The
 * circuit-creating and circuit-validating overrides ignore their list arguments and read that map
 * and currentSlot instead, so they depend on this order of calls. The mutable fields hold state
 * for one CreateController call and are replaced by the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateNGC_UIT2Service : CreateControllerBase, ICreateNGC_UIT2Service
    {
        private readonly ICreateNGC30CircuitService _createNGC30CircuitService;
        private readonly IControllerBaseDependencies _controllerBaseDependencies;
        private readonly IIdentityGenerationService _identityGenerationService;
        /// <summary>
        /// Settings of the current CreateController call; CreateControllerCircuits reads the Modbus
        /// address from here again, so it must be assigned before any circuit is created.
        /// </summary>
        private Dictionary<DeviceCreationSettings, object> _creationSettings = new Dictionary<DeviceCreationSettings, object>();

        private string Ngc30ModuleString;
        /// <summary>
        /// Maps each requested circuit number to its slot; keys are unique because the parser adds
        /// them with Dictionary.Add.
        /// </summary>
        private Dictionary<int, int> circuitNumbers;
        /// <summary>
        /// Maps each circuit already on the panel to its slot; it is null when no panel id was
        /// given or the panel has no controllers, which sends every slot down the create path.
        /// </summary>
        private Dictionary<int, int>? existingCardSlots;
        /// <summary>
        /// The slot the loop in CreateController is processing; CreateControllerCircuits and
        /// ValidatePanelStartingCircuitNumber use it to select that slot's circuits.
        /// </summary>
        private int currentSlot;
        private PanelBase? existingPanel;

        public CreateNGC_UIT2Service(IControllerBaseDependencies controllerBaseDependencies
                                    , ICreateNGC30CircuitService createNGC30CircuitService
                                , IIdentityGenerationService identityGenerationService) : base(controllerBaseDependencies)
        {
            _controllerBaseDependencies = controllerBaseDependencies;
            _createNGC30CircuitService = createNGC30CircuitService;
            _identityGenerationService = identityGenerationService;
        }

        public void CreateController(Guid controllerId
                                    , Guid? panelId
                                    , Guid networkDeviceId
                                    , string controllerName
                                    , Dictionary<DeviceCreationSettings, object> creationSettings)
        {
            _creationSettings = creationSettings;
            // One Modbus address is shared by every module and circuit created in this call;
            // int.Parse throws if the value is not a whole number.
            var controllerAddress = int.Parse(_creationSettings[DeviceCreationSettings.Circuit1ModbusAddress].ToString());
            Ngc30ModuleString = _creationSettings[DeviceCreationSettings.NGC30CardSlots].ToString();

            circuitNumbers = GetCircuitNumbersListFromString(Ngc30ModuleString, NGC30_Module.NumberOfCircuitsInSlot);

            var distinctSlotNumbers = circuitNumbers.Select(i => i.Value).Distinct().ToList();
            // Reset so that a panel or slot map from an earlier call does not carry into this one.
            existingPanel = null;
            existingCardSlots = null;
            if (panelId != null)
            {
                existingPanel = _controllerBaseDependencies.PanelRepository.GetById((Guid)panelId, true);

                if (existingPanel.Controllers.Any())
                {
                    // Flattens the circuit numbers of every controller on the panel into one list.
                    var existingCircuitNumbers = existingPanel.Controllers.Select(ct => ct.Circuits.Select(c => c.CircuitNumber)).Select(l => l).SelectMany(i => i).ToList();
                    // ToDictionary throws if two existing circuits share a number, including two
                    // circuits numbered 0.
                    existingCardSlots = existingCircuitNumbers.ToDictionary(i => i, i => CalculateSlotNumber(i, NGC30_Module.NumberOfCircuitsInSlot));
                }
            }

            foreach (var cs in distinctSlotNumbers)
            {
                currentSlot = cs;
                // A slot counts as occupied as soon as any existing circuit maps to it.
                if (existingCardSlots == null || !existingCardSlots.ContainsValue(currentSlot))
                {
                    // The new module gets a freshly generated id rather than controllerId, and its
                    // name has the slot appended, e.g. "Cab-" and slot 2 give "Cab-2".
                    DoCreateController(_identityGenerationService.GenerateNewGuid(), panelId, networkDeviceId, $"{controllerName}{currentSlot}", controllerAddress, null, null, true);
                }
                else
                {
                    // The existing-slot path calls the validators directly. The panelId casts hold
                    // because existingCardSlots is only set when panelId is not null. The returned
                    // address is discarded; the call only throws on an out-of-range address or a
                    // mismatch with the panel's address.
                    ValidateOrTransformAddress(networkDeviceId, panelId, controllerAddress);//if exist, then no create new card, just add new circuits
                    // This override ignores the list and index arguments; it checks the current
                    // slot's requested circuits against the panel and throws on any overlap.
                    ValidatePanelStartingCircuitNumber((Guid)panelId, new List<int>(), 0, 0);
                    var existingCircuits = existingCardSlots.Where(i => i.Value == currentSlot).ToList();
                    // Takes the first controller that owns a circuit in this slot; one always
                    // exists because existingCardSlots was built from these same controllers.
                    var existingController = existingPanel.Controllers.First(i => i.Circuits.Any(j => existingCircuits.Any(k => k.Key == j.CircuitNumber)));
                    CreateControllerCircuits(existingController, new List<int>(), 0, null);
                }
            }
        }

        public override DeviceType ControllerType => DeviceType.NGC30_Module;

        public override IEnumerable<CircuitSetting> DefaultCircuitSettings
        {
            // Empty because each circuit's Modbus settings are built in CreateControllerCircuits.
            get { return new List<CircuitSetting>(); }
        }

        protected override ControllerBase CreateNewController(Guid controllerId, string externalId, Guid? panelId, Guid networkDeviceId, string controllerName)
        {
            return NGC30_Module.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);
        }

        /// <summary>
        /// Creates one circuit for each requested circuit number in currentSlot, ignoring
        /// circuitList, startingCircuitIndex and limiters.
        /// </summary>
        protected override void CreateControllerCircuits(ControllerBase controller, List<int> circuitList, int startingCircuitIndex, ControllerBase[] limiters, Dictionary<int, Guid>? circuitIds = null)
        {
            var controllerAddress = int.Parse(_creationSettings[DeviceCreationSettings.Circuit1ModbusAddress].ToString());
            var circuitNumbersForSlot = circuitNumbers.Where(d => d.Value == currentSlot).Select(i => i.Key);
            foreach (var proposedCircuitNumber in circuitNumbersForSlot)
            {
                // Keeps the controller name up to and including its last '-', then appends "-CKT"
                // and the number, e.g. "A-B2" with circuit 5 gives "A--CKT5"; a name without '-'
                // gives "-CKT5".
                var circuitName = $"{controller.Name.Substring(0, 1 + controller.Name.LastIndexOf('-'))}-CKT{proposedCircuitNumber}";
                var newCircuitId = _controllerBaseDependencies.IdentityGenerationService.GenerateNewGuid();
                // The address is the shared module address, and the subaddress is the circuit
                // number itself.
                var circuitSettings = new List<CircuitSetting>
                {
                    new CircuitSetting(EmbryxCircuitSetting.ModbusAddress, "", controllerAddress.ToString(), null, deviceIndex: 0),
                    new CircuitSetting(EmbryxCircuitSetting.ModbusSubaddress, "", proposedCircuitNumber.ToString(), null, deviceIndex: 0)
                };

                _createNGC30CircuitService.CreateCircuit(controller.PanelId, controller.ControllerId, controller.ExternalId, controller.BonefishId, controller.Name, newCircuitId, controllerAddress, proposedCircuitNumber, circuitSettings, circuitName);
            }
        }


        protected override int ValidateOrTransformAddress(Guid networkDeviceId, Guid? panelId, int address)
        {
            // The address must fit 1 to 255; zero and negative values are rejected here before any
            // repository lookup.
            if (address <= 0 || address > 255)
                throw new Core.Exceptions.TraceNetCloudValidationException($"Invalid Modbus address: {address}. Valid addresses are 1-255");

            var modulesInDevice = _controllerBaseDependencies.ControllerRepository.GetByNetworkDeviceId(networkDeviceId, false).ToList();
            // An address conflicts when any module already on this network device and panel has an
            // external-id address that differs from the new one written as two lowercase hex
            // digits, e.g. 10 becomes "0a".
            if (panelId != null && modulesInDevice.Any(o => o.PanelId.Equals(panelId)) && modulesInDevice.Where(p => p.PanelId.Equals(panelId)).Any(a => new EmbryxId(a.ExternalId).Address != address.ToString("x2")))
            {
                // The message shows the first panel module's address parsed back from hex, which
                // need not be the module that differed.
                var panelAddress = modulesInDevice.Where(p => p.PanelId.Equals(panelId)).Select(a => int.Parse(new EmbryxId(a.ExternalId).Address, System.Globalization.NumberStyles.HexNumber)).First();
                throw new Core.Exceptions.TraceNetCloudValidationException($"The specified Modbus Address ({address}) for the controller cannot be different from the existing address ({panelAddress}) in NGC30 Panel.");
            }

            return address;
        }

        protected override void ValidatePanelStartingCircuitNumber(Guid panelId, IEnumerable<int> circuitList, int startingCircuitIndex, int controllerCircuitCount)
        {
            // Circuits numbered 0 are skipped, so they never cause a conflict.
            var existingPanelCircuitNumbers = _controllerBaseDependencies.ControllerRepository.GetByPanel(panelId, true).SelectMany(c => c.Circuits.Where(a => a.CircuitNumber != 0).Select(d => d.CircuitNumber));

            // Replaces the argument with the requested circuits of currentSlot.
            circuitList = circuitNumbers.Where(s => s.Value == currentSlot).Select(i => i.Key).ToList();
            // With startingCircuitIndex 0 and three circuits, the message reads "1 - 3" whatever
            // the actual circuit numbers are.
            if (circuitList.Any(circuit => existingPanelCircuitNumbers.Contains(circuit)))
                throw new Core.Exceptions.TraceNetCloudValidationException($"The proposed circuit number range ({startingCircuitIndex + 1} - {circuitList.Count() + startingCircuitIndex}) conflicts with existing circuits this Panel.");
        }

        /// <summary>
        /// Parses comma-separated numbers and inclusive ranges, e.g. "1,3,5-7" gives 1, 3, 5, 6 and
        /// 7, each paired with its slot; empty or whitespace input gives an empty map.
        /// </summary>
        private Dictionary<int, int> GetCircuitNumbersListFromString(string numberString, int maxCircuitNumber)
        {
            Dictionary<int, int> numberList = new Dictionary<int, int>();

            if (string.IsNullOrWhiteSpace(numberString))
            {
                return numberList;
            }

            foreach (string s in numberString.Split(","))
            {
                // A token such as "-3" parses here as the single number -3 rather than as a range.
                if (int.TryParse(s, out int circuitNumber))
                {
                    // Add throws on a number listed twice, e.g. "2,1-3".
                    numberList.Add(circuitNumber, CalculateSlotNumber(circuitNumber, maxCircuitNumber));
                }
                else
                {
                    // int.Parse throws on a non-numeric part.
                    List<int> range = s.Split("-").Select(int.Parse).ToList();
                    // The count is inclusive, e.g. "5-7" gives 7+1-5 = 3; a reversed range like
                    // "7-5" gives -1, and Enumerable.Range throws.
                    var count = range[1] + 1 - range[0];

                    Func<int, int> keySelector = i => i;
                    var rangeDict = Enumerable.Range(range[0], count).ToDictionary(keySelector, j => CalculateSlotNumber(j, maxCircuitNumber));
                    rangeDict.ToList().ForEach(kv => numberList.Add(kv.Key, kv.Value));
                }
            }

            return numberList;
        }

        private int CalculateSlotNumber(int circuitNumber, int maxCircuitNumber)
        {
            // Slots are 1-based and hold maxCircuitNumber circuits each. With 4 per slot, circuits
            // 1 to 4 fall in slot 1 and circuit 5 gives (5-1)/4+1 = 2. Circuit 0 gives -1/4 = 0 by
            // truncation, so it also lands in slot 1.
            return (circuitNumber - 1) / maxCircuitNumber + 1;
        }
    }
}
