/*
 * Applies a device's config status message in two steps. First, an "available" value marks a
 * controller, circuit or sensor as Registered. Then, for any device that is not a network device,
 * the availability of the controller derived from its id is updated. Availability is false only
 * for "comm_error" or "active", compared without regard to case. Controller availability is
 * therefore updated for circuit and sensor messages too, through ToControllerId.
 */
using System;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Processors.Config.Status
{
    public class ConfigStatusMessageProcessor : IConfigStatusMessageProcessor
    {
        private readonly ICommandHandler<UpdateControllerAvailabilityCommand> _updateControllerAvailabilityCommandHandler;
        private readonly ICommandHandler<UpdateControllerRegistrationStatusCommand> _updateControllerRegistrationStatusCommandHandler;
        private readonly ICommandHandler<UpdateCircuitRegistrationStatusCommand> _updateCircuitRegistrationStatusCommandHandler;
        private readonly ICommandHandler<UpdateSensorRegistrationStatusCommand> _updateSensorRegistrationStatusCommandHandler;

        public ConfigStatusMessageProcessor(
            ICommandHandler<UpdateControllerAvailabilityCommand> updateControllerAvailabilityCommandHandler,
            ICommandHandler<UpdateControllerRegistrationStatusCommand> updateControllerRegistrationStatusCommandHandler,
            ICommandHandler<UpdateCircuitRegistrationStatusCommand> updateCircuitRegistrationStatusCommandHandler,
            ICommandHandler<UpdateSensorRegistrationStatusCommand> updateSensorRegistrationStatusCommandHandler)
        {
            _updateControllerAvailabilityCommandHandler = updateControllerAvailabilityCommandHandler;
            _updateControllerRegistrationStatusCommandHandler = updateControllerRegistrationStatusCommandHandler;
            _updateCircuitRegistrationStatusCommandHandler = updateCircuitRegistrationStatusCommandHandler;
            _updateSensorRegistrationStatusCommandHandler = updateSensorRegistrationStatusCommandHandler;
        }
        
        public void ProcessMessage(EmbryxMessage message)
        {
            // The id is parsed once and used both to pick the registration command and to find the
            // controller whose availability is set.
            var embryxId = new EmbryxId(message.ExternalId);

            // Registration runs before availability, so an exception from a registration handler
            // means availability is not updated for this message.
            RegisterDevice(embryxId, message);
            SetDeviceAvailability(embryxId, message);
        }

        private void RegisterDevice(EmbryxId embryxId, EmbryxMessage message)
        {
            // A device may be "Available" for communication and not fully registered yet.
            if (!"available".Equals(message.Value))
            {
                return;
            }

            // The first matching kind wins. An id that is none of the three is not registered but
            // can still reach the availability step.
            if (embryxId.IsController())
            {
                // This match is exact and case-sensitive, and Value must itself be the string
                // "available". "Available" therefore does not register the device, although the
                // availability step below treats it as available.
                _updateControllerRegistrationStatusCommandHandler.Handle(
                    new UpdateControllerRegistrationStatusCommand(
                        embryxId.ExternalId,
                        DeviceRegistrationStatus.Registered,
                        message.MessageTimeStamp)
                );
            }
            else if (embryxId.IsCircuit())
            {
                _updateCircuitRegistrationStatusCommandHandler.Handle(
                    new UpdateCircuitRegistrationStatusCommand(
                        embryxId.ExternalId,
                        DeviceRegistrationStatus.Registered,
                        message.MessageTimeStamp
                    )
                );
            }
            else if (embryxId.IsSensor())
            {
                // Unlike the controller and circuit commands, the sensor command is built without
                // the message timestamp.
                _updateSensorRegistrationStatusCommandHandler.Handle(
                    new UpdateSensorRegistrationStatusCommand(
                        embryxId.ExternalId,
                        DeviceRegistrationStatus.Registered
                    )
                );
            }
        }

        private void SetDeviceAvailability(EmbryxId embryxId, EmbryxMessage message)
        {
            // Network devices stop here, so their status never changes controller availability.
            if (embryxId.IsNetworkDevice())
            {
                return;
            }

            // Examples: "COMM_ERROR" or "Active" gives false, while "available", any other text,
            // or a null Value gives true, because null equals neither string.
            var isAvailable = !"comm_error".Equals(message.Value?.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                              !"active".Equals(message.Value?.ToString(), StringComparison.InvariantCultureIgnoreCase);

            // The controller id is used even when the message came from a circuit or a sensor.
            _updateControllerAvailabilityCommandHandler.Handle(
                new UpdateControllerAvailabilityCommand(
                    embryxId.ToControllerId().ExternalId,
                    isAvailable,
                    message.MessageTimeStamp)
            );
        }
    }
}
