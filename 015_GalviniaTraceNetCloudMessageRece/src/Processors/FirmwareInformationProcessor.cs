/*
 * Routes incoming Embryx firmware messages to command handlers. ProcessMessage takes an instance
 * lock, then sends info messages whose Properties name a firmware property to the version or date
 * path, and update/status messages to the progress path; all other messages are ignored. The
 * version and date paths get the device id through EmbryxId before sending their commands, while
 * the progress path passes the raw ExternalId. Only the progress path catches and logs exceptions;
 * failures in the other two reach the caller.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.Logging.Interface;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.MessageReceiver.Models.FirmwareUpdateProgress;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.MessageReceiver.Processors
{
    public class FirmwareInformationProcessor : IFirmwareInformationProcessor
    {
        private readonly ILogHelper _logHelper;

        private readonly ICommandHandler<SetDeviceFirmwareVersionCommand>
            _setDeviceFirmwareVersionCommandHandler;

        private readonly ICommandHandler<SetDeviceFirmwareDateCommand>
            _setDeviceFirmwareDateCommandHandler;

        private readonly ICommandHandler<UpdateFirmwareCompletionDateCommand>
            _updateFirmwareCompletionDateCommandHandler;

        private readonly ICommandHandler<RecordFirmwareUpdateProgressCommand>
            _recordFirmwareUpdateProgressCommandHandler;

        /// <summary>
        /// Serializes ProcessMessage calls made on the same instance. The lock is not static, so
        /// separate scoped instances do not block each other.
        /// </summary>
        private readonly object _lock = new();

        public FirmwareInformationProcessor(ILogHelper logHelper,
            ICommandHandler<SetDeviceFirmwareVersionCommand> setDeviceFirmwareVersionCommandHandler,
            ICommandHandler<SetDeviceFirmwareDateCommand> setDeviceFirmwareDateCommandHandler,
            ICommandHandler<UpdateFirmwareCompletionDateCommand> updateFirmwareCompletionDateCommandHandler,
            ICommandHandler<RecordFirmwareUpdateProgressCommand> recordFirmwareUpdateProgressCommandHandler)
        {
            _logHelper = logHelper;
            _setDeviceFirmwareVersionCommandHandler = setDeviceFirmwareVersionCommandHandler;
            _setDeviceFirmwareDateCommandHandler = setDeviceFirmwareDateCommandHandler;
            _updateFirmwareCompletionDateCommandHandler = updateFirmwareCompletionDateCommandHandler;
            _recordFirmwareUpdateProgressCommandHandler = recordFirmwareUpdateProgressCommandHandler;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            lock (_lock)
            {
                // Properties is parsed case-insensitively, so "version" and "VERSION" both select
                // Version. A parsed property that the switch does not list falls through and
                // nothing happens. When this condition is false, the message is still checked
                // against the update/status branch.
                if (message.Subject.Equals("info") && Enum.TryParse(message.Properties, true, out EmbryxFirmwareProperty embryxFirmwareProperty))
                {
                    switch (embryxFirmwareProperty)
                    {
                        case EmbryxFirmwareProperty.Version:
                            ProcessFirmwareVersion(message);
                            break;
                        case EmbryxFirmwareProperty.Date:
                            ProcessFirmwareDate(message);
                            break;
                    }
                }
                else if (message.ObjectGroup.Equals("update") && message.Subject.Equals("status"))
                {
                    ProcessFirmwareUpdate(message);
                }
            }
        }

        private void ProcessFirmwareVersion(EmbryxMessage message)
        {
            // The device in the command is identified by the ExternalId of the EmbryxId wrapper,
            // not by the raw message field.
            string deviceId = new EmbryxId(message.ExternalId).ExternalId;
            _logHelper.Log($"AddDeviceFirmwareCommandHandler started for Device {deviceId}");
            _logHelper.LogTrace(message);
            var command = new SetDeviceFirmwareVersionCommand(deviceId, message.Value.ToString());
            _logHelper.LogTrace(command);
            _setDeviceFirmwareVersionCommandHandler.Handle(command);
            _logHelper.Log($"AddDeviceFirmwareCommandHandler finished for Device {deviceId}");
        }

        private void ProcessFirmwareDate(EmbryxMessage message)
        {
            string deviceId = new EmbryxId(message.ExternalId).ExternalId;
            _logHelper.Log($"UpdateFirmwareCompletionDateCommandHandler started for Device {deviceId}");
            _logHelper.LogTrace(message);
            // ParseEmbryxTime converts the raw value text. Any exception it raises is not caught
            // here; it propagates out of ProcessMessage, and the lock statement releases the lock.
            var command = new SetDeviceFirmwareDateCommand(deviceId, EmbryxTime.ParseEmbryxTime(message.Value.ToString()));
            _logHelper.LogTrace(command);
            _setDeviceFirmwareDateCommandHandler.Handle(command);
            _logHelper.Log($"UpdateFirmwareCompletionDateCommandHandler finished for Device {deviceId}");
        }

        private void ProcessFirmwareUpdate(EmbryxMessage message)
        {
            try
            {
                // If the payload deserializes to null, the overview property reads below throw,
                // and the catch turns this into a logged error.
                var overview = JsonConvert.DeserializeObject<FirmwareUpdateProgressOverview>(message.Payload);
                // Progress is rounded with Math.Round's default to-even midpoint rule, then
                // narrowed to short: 67.4 becomes 67, 42.5 becomes 42 and 43.5 becomes 44. The
                // recorded time is the moment of processing, not the payload's Timestamp.
                var command = new RecordFirmwareUpdateProgressCommand(
                    message.ExternalId,
                    overview.Version,
                    (short) Math.Round(overview.Progress, 0),
                    overview.Status,
                    DateTimeOffset.UtcNow);
                _logHelper.Log($"RecordFirmwareUpdateProgressCommandHandler started");
                _recordFirmwareUpdateProgressCommandHandler.Handle(command);
                _logHelper.Log($"RecordFirmwareUpdateProgressCommandHandler finished");
            }
            catch (Exception exception)
            {
                // Any failure is logged with the message and then swallowed, so ProcessMessage
                // returns normally and no progress is recorded.
                _logHelper.LogException($"An error occurred attempting to process the message: {message}",
                    exception);
            }
        }
    }
}
