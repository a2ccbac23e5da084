/*
 * Turns one config-status message into database commands. When the value is exactly "available",
 * the controller, circuit or sensor named by the id is marked Registered. Then, for any id that is
 * not a network device, the availability of a controller is updated. Registration always runs
 * before the availability update for the same message.
 */
using System;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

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
            var embryxId = new EmbryxId(message.ExternalId);

            RegisterDevice(embryxId, message);

            SetDeviceAvailability(embryxId, message);
        }

        private void RegisterDevice(EmbryxId embryxId, EmbryxMessage message)
        {
            // Uses string.Equals(object), which is case-sensitive and false for non-string values,
            // so "Available" registers nothing; other values leave registration unchanged.
            if (!"available".Equals(message.Value))
                return;

            // Checked in order, so an id matching several kinds is handled only as the first; an
            // id matching none registers nothing.
            if (embryxId.IsController())
            {
                _updateControllerRegistrationStatusCommandHandler.Handle(new UpdateControllerRegistrationStatusCommand(embryxId.ExternalId, DeviceRegistrationStatus.Registered, message.MessageTimeStamp));
            }
            else if (embryxId.IsCircuit())
            {
                _updateCircuitRegistrationStatusCommandHandler.Handle(new UpdateCircuitRegistrationStatusCommand(embryxId.ExternalId, DeviceRegistrationStatus.Registered, message.MessageTimeStamp));
            }
            else if (embryxId.IsSensor())
            {
                // Unlike the controller and circuit commands, the sensor command carries no
                // timestamp.
                _updateSensorRegistrationStatusCommandHandler.Handle(new UpdateSensorRegistrationStatusCommand(embryxId.ExternalId, DeviceRegistrationStatus.Registered));
            }

        }

        private void SetDeviceAvailability(EmbryxId embryxId, EmbryxMessage message)
        {
            // Network devices get no availability update.
            if (embryxId.IsNetworkDevice())
                return;

            // Availability is false for "comm_error" or "active" in any case, and true for
            // everything else. For example, "COMM_ERROR" gives false, while "available" or a null
            // Value gives true, because both Equals calls return false.
            var isAvailable = !"comm_error".Equals(message.Value?.ToString(), StringComparison.InvariantCultureIgnoreCase) &&
                              !"active".Equals(message.Value?.ToString(), StringComparison.InvariantCultureIgnoreCase);
            // The update goes to the id ToControllerId returns, even for messages from circuits or
            // sensors.
            _updateControllerAvailabilityCommandHandler.Handle(new UpdateControllerAvailabilityCommand(embryxId.ToControllerId().ExternalId, isAvailable, message.MessageTimeStamp));
        }
    }
}
