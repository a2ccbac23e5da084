/*
 * Runs T2000 card replacements as a state machine held in one shared current state. Begin queues a
 * request, and a background thread takes each request in order, makes it the current state and
 * calls ProcessState, which dispatches on the state's runtime type. A replacement first publishes
 * a remove-card message and then an add-card message, skipping either when its serial number is
 * empty. The two listener Handle methods move the state forward when the controller replies, and a
 * one-shot timer turns it into SagaFailed if no reply comes in time. Completion updates the mapped
 * circuit, refreshes the controller's readings and posts a REST event; failure posts the same
 * event with Success false.
 */
using Newtonsoft.Json;
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Logging.Interface;
using Galvinia.Util.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States;

namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement
{
    public class T2000CardReplacementSagaOrchestrator : ISagaOrchestrator<ReplaceT2000CardCommand>,
        IT2000RemoveCardMessageListener, IT2000AddCardMessageListener
    {
        /// <summary>
        /// Begin adds to this queue and the thread started in the constructor consumes it; the
        /// consumer blocks while it is empty.
        /// </summary>
        private readonly BlockingCollection<ICardReplacementState> _pendingStates = [];
        private readonly ILogHelper _logHelper;
        private readonly IDeviceIdCache _deviceIdCache;
        private readonly IEmbryxMessageSubmitter _embryxMessageSubmitter;
        private readonly IGatewayIdProvider _gatewayIdProvider;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        /// <summary>
        /// Read and replaced by the processing thread, both listeners and the timer callback; null
        /// means no replacement is active, and replies are then ignored.
        /// </summary>
        private ICardReplacementState? _currentState = null;

        private readonly string? _restUrl;

        private readonly System.Timers.Timer _cardManagementTimer;

        public T2000CardReplacementSagaOrchestrator(ILogHelper logHelper, IDeviceIdCache deviceIdCache,
            IEmbryxMessageSubmitter embryxMessageSubmitter, IGatewayIdProvider gatewayIdProvider,
            IServiceScopeFactory serviceScopeFactory, IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            _logHelper = logHelper;
            _deviceIdCache = deviceIdCache;
            _embryxMessageSubmitter = embryxMessageSubmitter;
            _gatewayIdProvider = gatewayIdProvider;
            _serviceScopeFactory = serviceScopeFactory;

            _restUrl = genesisServerSettingsProvider?.GetAppSettings().RestUrl;

            // Any null link in this settings chain gives null, so the timeout falls back to 60
            // seconds; a setting of 90 gives a 90000 ms interval.
            int? cardOperationSeconds = genesisServerSettingsProvider?.GetConfigSettings()?.BlazorUISettings?.T2000CardOperationTimeoutLengthSeconds;

            TimeSpan timeout = TimeSpan.FromSeconds(cardOperationSeconds ?? 60);

            // AutoReset false makes the timer fire at most once per Start; it is started for each
            // new replacement and stopped when the saga completes or fails.
            _cardManagementTimer = new System.Timers.Timer(timeout.TotalMilliseconds)
            {
                AutoReset = false,
                Enabled = false
            };

            // On expiry, whatever step is current becomes SagaFailed, which ProcessState turns
            // into a failure notice and a null state.
            _cardManagementTimer.Elapsed += (_, _) =>
            {
                if (_currentState != null)
                {
                    _currentState = SagaFailed.From(_currentState);
                    ProcessState();
                }
            };

            // The consumer thread exists from construction on, so a request is handled as soon as
            // Begin queues it.
            StartProcessing();
        }

        public void Begin(ReplaceT2000CardCommand source)
        {
            // The controller's external id is resolved here because each reply is matched against
            // it.
            NewCardReplacement newProcess = new NewCardReplacement(source.ControllerDeviceId,
                _deviceIdCache.GetExternalId(source.ControllerDeviceId), source.RemovedSerialNumber,
                source.AddedSerialNumber, source.MappedCircuitId);

            _pendingStates.Add(newProcess);
        }

        void IT2000RemoveCardMessageListener.Handle(string messageExternalId, string readingValue)
        {
            // A reply for another controller, or one that arrives with no replacement active,
            // leaves the state untouched.
            if (_currentState == null || messageExternalId != _currentState.ControllerExternalId)
            {
                return;
            }

            // "0" means the removal failed, and a reading equal to the expected serial means
            // success; with "1234" expected, "1234" gives RemovalSucceeded while "5678" changes
            // nothing.
            if (readingValue == "0")
            {
                _currentState = RemovalFailed.From(_currentState);
            }
            else if(readingValue == _currentState.RemovedSerialNumber)
            {
                _currentState = RemovalSucceeded.From(_currentState);
            }
            else
            {
                // This is a message for the wrong process, abort.
                return;
            }
            // Re-entering the dispatcher sends RemovalSucceeded on to the add step and turns
            // RemovalFailed into SagaFailed.
            ProcessState();
        }

        void IT2000AddCardMessageListener.Handle(string messageExternalId, string readingValue)
        {
            if (_currentState == null || messageExternalId != _currentState.ControllerExternalId)
            {
                return;
            }

            // Same rule as for removal, matched against the serial number of the card being added.
            if (readingValue == "0")
            {
                _currentState = AdditionFailed.From(_currentState);
            }
            else if(readingValue == _currentState.AddedSerialNumber)
            {
                _currentState = AdditionSucceeded.From(_currentState);
            }
            else
            {
                // This is a message for the wrong process, abort.
                return;
            }
            ProcessState();
        }

        private void StartProcessing()
        {
            // As a background thread, it does not keep the process alive when the process shuts
            // down.
            Thread thread = new Thread(ProcessStates) { IsBackground = true };
            thread.Start();
        }

        private void ProcessStates()
        {
            // The loop never ends; it blocks between requests for the life of the orchestrator.
            foreach (ICardReplacementState state in _pendingStates.GetConsumingEnumerable())
            {
                // From turns any queued state into a NewCardReplacement, so every request starts
                // at the first step.
                _currentState = NewCardReplacement.From(state);
                ProcessState();
            }
        }

        /// <summary>
        /// Stores whatever the handler returns. Terminal handlers return null, which ends the saga.
        /// A null or unlisted state falls to the last arm and is kept as it is.
        /// </summary>
        private void ProcessState() =>
            _currentState = _currentState switch
            {
                NewCardReplacement newCardReplacement => ProcessNewCardReplacement(newCardReplacement),
                WaitingForRemoval waitingForRemoval => ProcessWaitingForRemoval(waitingForRemoval),
                RemovalSucceeded removalSucceeded => ProcessRemovalSucceeded(removalSucceeded),
                RemovalFailed removalFailed => ProcessRemovalFailed(removalFailed),
                WaitingForAddition waitingForAddition => ProcessWaitingForAddition(waitingForAddition),
                AdditionSucceeded additionSucceeded => ProcessAdditionSucceeded(additionSucceeded),
                AdditionFailed additionFailed => ProcessAdditionFailed(additionFailed),
                SagaComplete sagaComplete => ProcessSagaComplete(sagaComplete),
                SagaFailed sagaFailed => ProcessSagaFailed(sagaFailed),
                _ => _currentState
            };

        /// <summary>
        /// With no serial to remove, the saga goes straight to the add step in this same call. If
        /// publishing fails, the state stays NewCardReplacement until the timer fails it.
        /// </summary>
        private ICardReplacementState ProcessNewCardReplacement(NewCardReplacement newCardReplacement)
        {
            // Start a timer, if we don't hear back in a certain time, mark the process as failed.
            _cardManagementTimer.Start();
            if (string.IsNullOrEmpty(newCardReplacement.RemovedSerialNumber))
            {
                return ProcessRemovalSucceeded(RemovalSucceeded.From(newCardReplacement));
            }

            // The message is built from _currentState, not the parameter; here they hold the same
            // values, because ProcessState assigns only after the handler returns.
            if (_embryxMessageSubmitter.TryPublishTransientMessage(CreateRemoveCardMessage(), out _))
            {
                return WaitingForRemoval.From(newCardReplacement);
            }

            return newCardReplacement;
        }

        /// <summary>
        /// Returns the state unchanged; only a listener or the timer moves it on.
        /// </summary>
        private ICardReplacementState ProcessWaitingForRemoval(WaitingForRemoval waitingForRemoval)
        {
            // We don't handle resends, if we don't hear back, the controller timer will eventually send a failed process
            return waitingForRemoval;
        }

        private ICardReplacementState ProcessRemovalSucceeded(RemovalSucceeded removalSucceeded)
        {
            // With no serial to add, the saga completes at once; if both serials are empty, a new
            // request reaches SagaComplete in a single call.
            if (string.IsNullOrEmpty(removalSucceeded.AddedSerialNumber))
            {
                return ProcessAdditionSucceeded(AdditionSucceeded.From(removalSucceeded));
            }

            if (_embryxMessageSubmitter.TryPublishTransientMessage(CreateAddCardMessage(), out _))
            {
                return WaitingForAddition.From(removalSucceeded);
            }

            // A failed publish leaves RemovalSucceeded in place, and the running timer later fails
            // it.
            return removalSucceeded;
        }

        private ICardReplacementState ProcessRemovalFailed(RemovalFailed removalFailed)
        {
            return SagaFailed.From(removalFailed);
        }

        private ICardReplacementState ProcessWaitingForAddition(WaitingForAddition waitingForAddition)
        {
            // We don't handle resends, if we don't hear back, the controller timer will eventually send a failed process
            return waitingForAddition;
        }

        private ICardReplacementState ProcessAdditionSucceeded(AdditionSucceeded additionSucceeded)
        {
            return ProcessSagaComplete(SagaComplete.From(additionSucceeded));
        }

        private ICardReplacementState ProcessAdditionFailed(AdditionFailed additionFailed)
        {
            return SagaFailed.From(additionFailed);
        }

        /// <summary>
        /// Stops the timer before the side effects. Returning null clears the current state, so
        /// replies that arrive later are ignored.
        /// </summary>
        private ICardReplacementState? ProcessSagaComplete(SagaComplete sagaComplete)
        {
            _cardManagementTimer.Stop();
            UpdateMappedCircuit(sagaComplete);
            SendReadingsGetAll(sagaComplete);
            NotifyUiOfCompletion(sagaComplete);

            return null;
        }

        private ICardReplacementState? ProcessSagaFailed(SagaFailed sagaFailed)
        {
            _cardManagementTimer.Stop();
            NotifyUiOfFailure(sagaFailed);

            return null;
        }

        /// <summary>
        /// Writes the added serial as the mapped circuit's serial-number setting, using "0" when no
        /// card was added. Errors are logged rather than rethrown, so the readings refresh and the
        /// notice still run.
        /// </summary>
        private void UpdateMappedCircuit(SagaComplete sagaComplete)
        {
            try
            {
                if (sagaComplete.MappedCircuitId.HasValue)
                {
                    using IServiceScope serviceScope = _serviceScopeFactory.CreateScope();
                    ICommandHandler<AddCircuitSettingCommand> addCircuitSettingCommandHandler =
                        serviceScope.ServiceProvider.GetService<ICommandHandler<AddCircuitSettingCommand>>()!;

                    string addedSerialNumberString =
                        string.IsNullOrEmpty(sagaComplete.AddedSerialNumber) ? "0" : sagaComplete.AddedSerialNumber;
                    AddCircuitSettingCommand updateMappedCircuitCommand = new AddCircuitSettingCommand(
                        _deviceIdCache.GetExternalId(sagaComplete.MappedCircuitId.Value),
                        EmbryxCircuitSetting.SerialNumber, addedSerialNumberString, "none", 0);

                    addCircuitSettingCommandHandler.Handle(updateMappedCircuitCommand);
                }
            }
            catch (Exception e)
            {
                _logHelper.LogException($"Error updating circuit mapping to T2000 card", e);
            }
        }

        /// <summary>
        /// Asks for a fresh set of all readings from the controller whose card changed; errors are
        /// only logged.
        /// </summary>
        private void SendReadingsGetAll(SagaComplete sagaComplete)
        {
            try
            {
                using IServiceScope serviceScope = _serviceScopeFactory.CreateScope();
                ICommandHandler<RefreshAllControllerReadingsCommand> refreshAllControllerReadingsCommandHandler =
                    serviceScope.ServiceProvider.GetService<ICommandHandler<RefreshAllControllerReadingsCommand>>()!;

                RefreshAllControllerReadingsCommand refreshAllControllerReadingsCommand =
                    new RefreshAllControllerReadingsCommand(sagaComplete.ControllerDeviceId);
                refreshAllControllerReadingsCommandHandler.Handle(refreshAllControllerReadingsCommand);
            }
            catch (Exception e)
            {
                _logHelper.LogException($"Error sending GetAll readings command for Controller", e);
            }
        }

        private void NotifyUiOfCompletion(SagaComplete sagaComplete)
        {
            // The post is started and not awaited, so the saga moves on without its result.
            Task.Run(async () =>
                await RestUtility.SendRestMessageAsync(_restUrl, _logHelper, "v1/event/t2000cardupdatecomplete", new { sagaComplete.ControllerDeviceId, Success = true }));
        }

        private void NotifyUiOfFailure(SagaFailed sagaComplete)
        {
            // Posts to the same endpoint as completion, told apart only by Success false.
            Task.Run(async () =>
                await RestUtility.SendRestMessageAsync(_restUrl, _logHelper, "v1/event/t2000cardupdatecomplete", new { sagaComplete.ControllerDeviceId, Success = false }));
        }

        private EmbryxMessage CreateRemoveCardMessage()
        {
            // Uses the current state's serial, so it is valid only while a replacement is active.
            return CreateCardMessage(_currentState!.RemovedSerialNumber, "removeCard");
        }

        private EmbryxMessage CreateAddCardMessage()
        {
            return CreateCardMessage(_currentState!.AddedSerialNumber, "addCard");
        }

        private EmbryxMessage CreateCardMessage(string? serialNumberString, string property)
        {
            // The serial must parse as an int: "00123" gives 123, while "12A" throws here instead
            // of returning a message.
            if (!int.TryParse(serialNumberString, out int serialNumber))
            {
                throw new Exception("Invalid value for Serial Number");
            }
            
            // The number travels with unit "None" and is serialized to JSON as the message body.
            EmbryxPayload updateMessagePayload =
                new EmbryxPayload(new EmbryxTimestampedUnitValue(serialNumber, "None"));

            // The gateway id and object group both come from the controller's external id; "info"
            // and the property name choose the operation.
            EmbryxMessage message = new EmbryxMessage(_gatewayIdProvider.GetGatewayId(_currentState!.ControllerExternalId),
                EmbryxIdHelper.GetObjectGroup(_currentState.ControllerExternalId), _currentState.ControllerExternalId, "info", property,
                JsonConvert.SerializeObject(updateMessagePayload), 0);
            return message;
        }
    }
}
