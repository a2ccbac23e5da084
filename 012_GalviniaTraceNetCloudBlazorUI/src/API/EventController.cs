/*
 * Receives POSTed event notifications under v1/event and passes each one on. Most routes give the
 * bound message, unchanged, to a matching event hub's ProcessNewEventMessage. The comm-status and
 * card-update-complete routes unpack two fields into calls on the general EventHub. The
 * card-added, card-removed and registration routes call every injected listener in turn.
 * Dependency injection supplies the hubs and listeners, and the controller holds them for its
 * lifetime. Each action returns 200 only after the hub or listeners return; if they throw, the
 * exception leaves the action instead.
 */
using Microsoft.AspNetCore.Mvc;

using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.API;

/// <summary>
/// Action routes are appended to this prefix, so the alarm action answers POST
/// v1/event/newalarmstate. With ApiController, a request whose model state is invalid gets an
/// automatic 400 before the action body runs.
/// </summary>
[Route("v1/event")]
[ApiController]
public class EventController : ControllerBase
{
    private readonly ILogHelper _logger;

    private readonly EventHub _eventHub;
    private readonly OpenJoiningModeUpdatedEventHub _openJoiningModeUpdatedEventHub;
    private readonly SettingEventHub _settingEventHub;
    private readonly AlarmEventHub _alarmEventHub;
    private readonly ReadingEventHub _readingEventHub;
    private readonly AppMessageEventHub _appMessageEventHub;
    private readonly BridgeCreatedEventHub _bridgeCreatedEventHub;
    private readonly PanelChangedEventHub _panelChangedEventHub;
    private readonly ControllerChangedEventHub _controllerChangedEventHub;
    private readonly DeviceRegistrationChangedEventHub _deviceRegistrationChangedEventHub;
    private readonly FirmwareUpdateProgressChangedEventHub _firmwareUpdateProgressChangedEventHub;
    /// <summary>
    /// These lists run on each request in the order the container yielded the registrations. An
    /// empty registration gives an empty list, and the matching route then just returns 200.
    /// </summary>
    private readonly List<IT2000RemoveCardMessageListener> _t2000RemoveCardMessageListeners;
    private readonly List<IT2000AddCardMessageListener> _t2000AddCardMessageListeners;
    private readonly List<IDeviceRegistrationListener> _deviceRegistrationListeners;
    private readonly ExceptionHandlerEventHub _exceptionHandlerEventHub;
    private readonly HealthStatEventHub _healthStatEventHub;


    /// <summary>
    /// Only stores its dependencies. The three listener sequences are copied into lists here, so
    /// each request walks a fixed list and does not re-enumerate the injected sequence.
    /// </summary>
    public EventController(
        ILogHelper logger,
        EventHub eventHub,
        OpenJoiningModeUpdatedEventHub openJoiningModeUpdatedEventHub,
        SettingEventHub settingEventHub,
        AlarmEventHub alarmEventHub,
        ReadingEventHub readingEventHub,
        AppMessageEventHub appMessageEventHub,
        BridgeCreatedEventHub bridgeCreatedEventHub,
        PanelChangedEventHub panelChangedEventHub,
        ControllerChangedEventHub controllerChangedEventHub,
        DeviceRegistrationChangedEventHub deviceRegistrationChangedEventHub,
        FirmwareUpdateProgressChangedEventHub firmwareUpdateProgressChangedEventHub,
        IEnumerable<IDeviceRegistrationListener> deviceRegistrationListeners,
        IEnumerable<IT2000RemoveCardMessageListener> t2000RemoveCardMessageListeners,
        IEnumerable<IT2000AddCardMessageListener> t2000AddCardMessageListeners,
        ExceptionHandlerEventHub exceptionHandlerEventHub,
        HealthStatEventHub healthStatEventHub
    )
    {
        _logger = logger;
        _eventHub = eventHub;
        _openJoiningModeUpdatedEventHub = openJoiningModeUpdatedEventHub;
        _bridgeCreatedEventHub = bridgeCreatedEventHub;
        _panelChangedEventHub = panelChangedEventHub;
        _controllerChangedEventHub = controllerChangedEventHub;
        _deviceRegistrationChangedEventHub = deviceRegistrationChangedEventHub;
        _settingEventHub = settingEventHub;
        _alarmEventHub = alarmEventHub;
        _readingEventHub = readingEventHub;
        _appMessageEventHub = appMessageEventHub;
        _firmwareUpdateProgressChangedEventHub = firmwareUpdateProgressChangedEventHub;
        _t2000RemoveCardMessageListeners = t2000RemoveCardMessageListeners.ToList();
        _t2000AddCardMessageListeners = t2000AddCardMessageListeners.ToList();
        _healthStatEventHub = healthStatEventHub;
        _deviceRegistrationListeners = deviceRegistrationListeners.ToList();
        _exceptionHandlerEventHub = exceptionHandlerEventHub;
    }

    [HttpPost]
    [Route("newalarmstate")]
    public IActionResult TriggerNewAlarmStateEvent([FromBody] AlarmStateUpdatedMessage message)
    {
        // Whatever the hub does with the message finishes before Ok is returned, so a slow hub
        // delays the response.
        _alarmEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("newreading")]
    public IActionResult TriggerNewReadingEvent([FromBody] NewReadingMessage message)
    {
        _readingEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("newsettingchange")]
    public IActionResult TriggerNewSettingChangeEvent([FromBody] SettingChangeMessage message)
    {
        _settingEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("commstatuschange")]
    public IActionResult TriggerCommunicationStatusChangeEvent([FromBody] CommStatusChangeMessage message)
    {
        // Unlike the hub routes, this passes only DeviceId and IsAvailable, and it sends them to
        // the shared EventHub rather than a dedicated hub. Its message type does not implement
        // IEventMessage.
        _eventHub.ProcessCommStatusChange(message.DeviceId, message.IsAvailable);
        return Ok();
    }

    [HttpPost]
    [Route("openjoiningmodechanged")]
    public IActionResult OpenJoiningModeChangedEvent([FromBody] OpenJoiningModeUpdatedMessage message)
    {
        _openJoiningModeUpdatedEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("appmessage")]
    public IActionResult TriggerAppMessageEvent([FromBody] AppMessage message)
    {
        _appMessageEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("bridgecreated")]
    public IActionResult BridgeCreatedEvent([FromBody] BridgeCreatedMessage message)
    {
        _bridgeCreatedEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("deviceregistrationchanged")]
    public IActionResult DeviceRegistrationChangedEvent([FromBody] DeviceRegistrationChangedMessage message)
    {
        // Listeners run first, one after another, and the hub gets the message only after all of
        // them return. If any listener throws, the remaining listeners and the hub call are
        // skipped and the request fails.
        _deviceRegistrationListeners.ForEach(o => o.DeviceRegistrationChanged(message.DeviceId, message.ExternalId, message.NewStatus));
            
        _deviceRegistrationChangedEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("firmwareupdateprogresschanged")]
    public IActionResult FirmwareUpdateProgressChangedEvent([FromBody] FirmwareUpdateProgressChangedMessage message)
    {
        _firmwareUpdateProgressChangedEventHub.ProcessNewEventMessage(message);

        return Ok();
    }

    [HttpPost]
    [Route("panelchanged")]
    public IActionResult PanelChangedEvent([FromBody] PanelChangedMessage message)
    {
        _panelChangedEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("controllerchanged")]
    public IActionResult ControllerChangedEvent([FromBody] ControllerChangedMessage message)
    {
        _controllerChangedEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("genericexceptionhandler")]
    public IActionResult ExceptionArrivedEvent([FromBody] GenericExceptionMessage message)
    {
        _exceptionHandlerEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("healthstat")]
    public IActionResult HealthStatEvent([FromBody] HealthStatChangedMessage message)
    {
        _healthStatEventHub.ProcessNewEventMessage(message);
        return Ok();
    }

    [HttpPost]
    [Route("t2000cardadded")]
    public IActionResult CardAddedEvent([FromBody] SimpleMessage message)
    {
        // Each add-card listener receives the raw ExternalId and Payload strings; the payload is
        // not parsed here. With no listeners registered, the request still succeeds.
        _t2000AddCardMessageListeners.ForEach(l => l.Handle(message.ExternalId, message.Payload));
        return Ok();
    }

    [HttpPost]
    [Route("t2000cardremoved")]
    public IActionResult CardRemovedEvent([FromBody] SimpleMessage message)
    {
        // Same fan-out as the card-added route, but over the remove-card listeners; both routes
        // bind the same SimpleMessage shape.
        _t2000RemoveCardMessageListeners.ForEach(l => l.Handle(message.ExternalId, message.Payload));
        return Ok();
    }

    [HttpPost]
    [Route("t2000cardupdatecomplete")]
    public IActionResult CardUpdateComplete([FromBody] CardChangeResults results)
    {
        // Completion reaches the shared EventHub as the controller's device Guid plus a success
        // flag. The route returns 200 whether Success is true or false.
        _eventHub.ProcessT2000CardUpdateComplete(results.ControllerDeviceId, results.Success);
        return Ok();
    }
}
