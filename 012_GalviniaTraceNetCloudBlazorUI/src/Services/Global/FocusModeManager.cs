/*
 * Runs per-circuit focus mode sessions that refresh a circuit's readings on a repeating timer
 * until a countdown runs out or no observers remain. Observers register against a circuit id.
 * BeginFocusMode tells them the session has started, stores its parameters and starts a timer that
 * fetches at once and then every interval. Each tick subtracts the interval from the remaining
 * timeout. StopFocusMode runs when that reaches zero, or when the last observer unregisters; it
 * notifies observers, drops the parameters and disposes the timer.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class FocusModeManager : IFocusModeManager
    {
        /// <summary>
        /// Both callbacks start as no-op delegates, so they can be invoked before anyone
        /// subscribes.
        /// </summary>
        public Action<IFocusCircuit> FocusModeUpdate { get; set; } = delegate { };
        public Action<IFocusCircuit> StopFocusModeUpdate { get; set; } = delegate { };
        /// <summary>
        /// Lists are keyed by circuit id and changed in place; the same observer registered twice
        /// appears twice.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, List<IFocusCircuit>> _observers;
        /// <summary>
        /// A circuit is active while it has an entry here; the stored TimeoutSeconds is the
        /// remaining time and shrinks on every tick.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, FocusModeParameters> _activeModes;
        /// <summary>
        /// Holds at most one timer per circuit; an entry here means the session's timer is running.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Timer> _timers;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        public FocusModeManager(IServiceScopeFactory serviceScopeFactory)
        {
            _observers = new();
            _activeModes = new();
            _timers = new();
            _serviceScopeFactory = serviceScopeFactory;
        }

        /// <summary>
        /// Each call resolves the refresh handler from a new DI scope, and the scope is disposed
        /// when the method returns.
        /// </summary>
        public void FetchReading(Guid circuitId)
        {
            using var scope = _serviceScopeFactory.CreateScope();
            var refreshHandler = scope.ServiceProvider.GetService<ICommandHandler<RefreshAllCircuitReadingsCommand>>();
            refreshHandler.Handle(new RefreshAllCircuitReadingsCommand(circuitId));
        }

        /// <summary>
        /// Returns a copied list of the keys, so callers can enumerate it while sessions start and
        /// stop.
        /// </summary>
        public IEnumerable<Guid> ActiveFocusModes => _activeModes.Keys.ToList();

        public void FetchSetting(Guid circuitId)
        {
            using var scope = _serviceScopeFactory.CreateScope();
            var refreshHandler = scope.ServiceProvider.GetService<ICommandHandler<RefreshAllCircuitSettingsCommand>>();
            refreshHandler.Handle(new RefreshAllCircuitSettingsCommand(circuitId));
        }

        public void Register(IFocusCircuit focusCircuit)
        {
            _observers
                .AddOrUpdate(focusCircuit.CircuitId, new List<IFocusCircuit> { focusCircuit },
                    (key, oldValue) =>
                    {
                        oldValue.Add(focusCircuit);
                        return oldValue;
                    });
        }

        public void BeginFocusMode(IFocusCircuit focusCircuit, FocusModeParameters parameters)
        {
            var circuitId = focusCircuit.CircuitId;

            // Raised before the running check, so it fires on every begin request, including ones
            // that change nothing.
            FocusModeUpdate(focusCircuit);

            // If the circuit already has a session, the new parameters are ignored rather than
            // merged or restarted.
            if (_timers.ContainsKey(focusCircuit.CircuitId))
            {
                return;
            }

            // A circuit with no registered observers never gets a session.
            if (_observers.TryGetValue(circuitId, out var observers))
            {
                observers.ForEach(c => c.FocusModeStarted(circuitId, parameters));
                _activeModes.AddOrUpdate(circuitId, parameters,
                        (o, e) => parameters
                    );

                // Converts seconds to the timer's milliseconds, e.g. IntervalSeconds 5 becomes
                // 5000.
                var timer = new Timer(parameters.IntervalSeconds * 1000);
                timer.Elapsed += (sender, e) => TimerElapsed(focusCircuit);
                timer.AutoReset = true;

                // Only the caller whose timer was stored runs the first fetch and starts that
                // timer.
                if (_timers.TryAdd(circuitId, timer))
                {
                    // The first fetch happens at once and already uses up one interval, e.g.
                    // interval 5 and timeout 15 give 15 to 10 now, 5 after five seconds, and 0
                    // after ten seconds, which stops it after three fetches.
                    TimerElapsed(focusCircuit);
                    timer.Start();
                }
            }
        }
        public void EndFocusMode(IFocusCircuit focusCircuit)
        {
            StopFocusMode(focusCircuit);
        }

        /// <summary>
        /// Removes the oldest entry in the circuit's list; the instance passed in is used only for
        /// its id.
        /// </summary>
        public void Unregister(IFocusCircuit focusCircuit)
        {
            if (_observers.ContainsKey(focusCircuit.CircuitId))
            {
                if (_observers[focusCircuit.CircuitId].Any())
                {
                    _observers[focusCircuit.CircuitId].Remove(_observers[focusCircuit.CircuitId].First());
                }

                if (!_observers[focusCircuit.CircuitId].Any())
                {
                    // The list entry is removed before StopFocusMode runs, so FocusModeStopped
                    // reaches no observers on this path.
                    _observers.TryRemove(focusCircuit.CircuitId, out _);

                    StopFocusMode(focusCircuit);
                }
            }
        }

        public bool FocusModeIsActive(Guid circuitId) => _activeModes.ContainsKey(circuitId);
        /// <summary>
        /// Decrements the remaining timeout with a compare-and-swap, so a tick does nothing when
        /// the entry changed after it was read or was removed.
        /// </summary>
        private void TimerElapsed(IFocusCircuit focusCircuit)
        {
            if (_activeModes.TryGetValue(focusCircuit.CircuitId, out var currentParams))
            {
                var nextParams = new FocusModeParameters(currentParams.IntervalSeconds, currentParams.TimeoutSeconds - currentParams.IntervalSeconds);

                if (_activeModes.TryUpdate(focusCircuit.CircuitId, nextParams, currentParams))
                {
                    FetchReading(focusCircuit.CircuitId);
                    // Stops once the countdown is spent, or when the circuit's observers have all
                    // unregistered.
                    if (nextParams.TimeoutSeconds <= 0 || !_observers.ContainsKey(focusCircuit.CircuitId))
                    {
                        StopFocusMode(focusCircuit);
                    }
                }
            }
        }

        private void StopFocusMode(IFocusCircuit focusCircuit)
        {
            // Raised on every call, even when no session exists for the circuit.
            StopFocusModeUpdate(focusCircuit);

            if (_observers.TryGetValue(focusCircuit.CircuitId, out var observers))
            {
                observers.ForEach(c => c.FocusModeStopped(focusCircuit.CircuitId));
            }

            _activeModes.TryRemove(focusCircuit.CircuitId, out _);

            // TryRemove makes sure the timer is stopped and disposed only once, even if stop is
            // reached from several paths.
            if (_timers.TryRemove(focusCircuit.CircuitId, out Timer timer))
            {
                timer.Stop();
                timer.Dispose();
            }
        }
    }
}
