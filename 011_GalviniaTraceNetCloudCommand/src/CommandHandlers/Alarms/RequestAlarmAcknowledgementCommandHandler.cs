/*
 * Handles an alarm acknowledgement request by logging the device id. It then passes the device id,
 * device index and alarm type unchanged to the acknowledgement service, which does the actual
 * acknowledging.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms
{
    public class RequestAlarmAcknowledgementCommandHandler : TransactedCommandHandlerBase<RequestAlarmAcknowledgementCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly IRequestAlarmAcknowledgementService _requestAlarmAcknowledgementService;

        public RequestAlarmAcknowledgementCommandHandler(IRequestAlarmAcknowledgementService requestAlarmAcknowledgementService, ITransactedCommandHandlerDependencies baseDependencies)
            : base(baseDependencies)
        {
            // The log helper is taken from the dependency bundle handed to the base constructor
            // rather than from a separate constructor parameter.
            _logHelper = baseDependencies.LogHelper;
            _requestAlarmAcknowledgementService = requestAlarmAcknowledgementService;
        }

        protected override void HandleInternal(RequestAlarmAcknowledgementCommand command)
        {
            _logHelper.Log($"[RequestBatchAlarmAcknowledgement] DeviceId: {command.DeviceId}");

            _requestAlarmAcknowledgementService.AcknowledgeAlarm(command.DeviceId, command.DeviceIndex, command.EmbryxAlarmType);
        }
    }
}
