/*
 * Turns alarm actions from the UI into commands and passes each one to its injected command
 * handler invoker. AcknowledgeAlarm catches any exception from building or handling its command
 * and sends it to the web console logger, so the caller never sees it. ClearAlarm has no such
 * catch, so an exception from its handler reaches the caller.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Alarms.Commands;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.BlazorUI.Services;

public class AlarmActionService : IAlarmActionService
{
    private readonly ICommandHandlerInvoker<RequestAlarmAcknowledgementCommand> _requestAlarmAcknowledgementCommandHandler;

    private readonly ICommandHandlerInvoker<RequestToClearAlarmCommand> _requestToClearAlarmCommandHandler;
    protected IWebConsoleLogger _webConsoleLogger { get; set; }

    public AlarmActionService(ICommandHandlerInvoker<RequestAlarmAcknowledgementCommand> requestAlarmAcknowledgementCommandHandler,
        ICommandHandlerInvoker<RequestToClearAlarmCommand> requestToClearAlarmCommandHandler,
        IWebConsoleLogger webConsoleLogger
    )
    {
        _requestAlarmAcknowledgementCommandHandler = requestAlarmAcknowledgementCommandHandler;
        _requestToClearAlarmCommandHandler = requestToClearAlarmCommandHandler;
        _webConsoleLogger = webConsoleLogger;
    }

    public void AcknowledgeAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType alarmType)
    {
        try
        {
            // The device id, device index and alarm type go into the command unchanged; this
            // method does no checking of its own.
            var command = new RequestAlarmAcknowledgementCommand(deviceId, deviceIndex, alarmType);

            _requestAlarmAcknowledgementCommandHandler.Handle(command);
        }
        catch (Exception exception)
        {
            // Logging here stands in for throwing, so the method returns normally even when the
            // acknowledgement failed.
            _webConsoleLogger.Log(exception);
        }
    }

    public void ClearAlarm(Guid deviceId, int deviceIndex, EmbryxAlarmType alarmType)
    {
        var command = new RequestToClearAlarmCommand(deviceId, deviceIndex, alarmType);

        // Any exception from the handler leaves this method, unlike in AcknowledgeAlarm.
        _requestToClearAlarmCommandHandler.Handle(command);
    }
}
