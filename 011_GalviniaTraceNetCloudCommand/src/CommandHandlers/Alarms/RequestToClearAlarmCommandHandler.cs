/*
 * Handles a request to clear an alarm by forwarding the device id, device index and alarm type
 * unchanged to the clear-alarm service. Unlike the acknowledgement handler, it writes no log entry
 * before the call.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms
{
    public class RequestToClearAlarmCommandHandler : TransactedCommandHandlerBase<RequestToClearAlarmCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly IRequestToClearAlarmService _requestToClearAlarmService;

        public RequestToClearAlarmCommandHandler(IRequestToClearAlarmService requestToClearAlarmService, ITransactedCommandHandlerDependencies baseDependencies)
            : base(baseDependencies)
        {
            _logHelper = baseDependencies.LogHelper;
            _requestToClearAlarmService = requestToClearAlarmService;
        }

        protected override void HandleInternal(RequestToClearAlarmCommand command)
        {
            // There is no try/catch here, so any exception from the service leaves HandleInternal
            // unhandled.
            _requestToClearAlarmService.ClearAlarm(command.DeviceId, command.DeviceIndex, command.EmbryxAlarmType);
        }
    }
}
