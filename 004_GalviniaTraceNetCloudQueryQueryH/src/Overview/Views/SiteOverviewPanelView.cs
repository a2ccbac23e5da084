/*
 * Panel-level roll-up of the site overview: alarm, lockout and forced-on counts plus the panel's
 * circuits and a representative reading. CompareTo orders on the scalar fields first. When those
 * match, it returns -1 if the circuit sets differ by id or any matched circuit compares unequal,
 * and 0 only when everything matches. LoadFromOther copies counts and per-circuit alarm numbers
 * from a newer panel into this one, matching circuits by CircuitId.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views
{
	public class SiteOverviewPanelView : IComparable<SiteOverviewPanelView>
    {
        public List<SiteOverviewCircuitView> Circuits { get; set; } = new List<SiteOverviewCircuitView>();

        public SiteOverviewPanelView()
        {
        }

		public SiteOverviewPanelView(Guid panelId, 
            string panelName,
            int numberOfNumActiveAlarms, 
            int numberOfNumPendingAlarms, 
            int numberOfNumAcknowledgedAlarms,
            int numLockoutTagOut,
            int numForcedOn,
            string processTag,
            string location,
            IEnumerable<SiteOverviewCircuitView> circuits, 
            string value,
            string unit,
            string readingType)
		{
			PanelId = panelId;
            Name = panelName;
            NumActive = numberOfNumActiveAlarms;
            NumPending = numberOfNumPendingAlarms;
            NumAcknowledged = numberOfNumAcknowledgedAlarms;
            NumLockoutTagOut = numLockoutTagOut;
            NumForcedOn = numForcedOn;
            ProcessTag = processTag;
            Location = location;
			// The circuits are added to the list the initialiser already created, so later adds or
			// removes on the source collection don't change Circuits.
			Circuits.AddRange(circuits);
            Value = value;
            Unit = unit;
            ReadingType = readingType;
		}

        public Guid PanelId { get; set; }

        public string Name { get; set; }

        public int NumActive { get; set; }

        public int NumPending { get; set; }

        public int NumAcknowledged { get; set; }

        public int NumLockoutTagOut { get; set; }

        public int NumForcedOn { get; set; }

        public string ProcessTag { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// Computed on every read: true when any circuit that is not locked out has a comm error;
        /// an empty circuit list gives false.
        /// </summary>
        public bool CommError => Circuits.Any(o => o.CommError && !o.LockoutTagOut);

        public string Value { get; set; }

        public string Unit { get; set; }

        public string ReadingType { get; set; }

        public int CompareTo(SiteOverviewPanelView other)
        {
            // A null other compares equal here, whereas the circuit comparison returns 1 for null.
            if (other is null) return 0;
            if (ReferenceEquals(this, other)) return 0;
            // Each Compare helper returns true when its values differ, so the || chain stops at
            // the first differing field with temp holding that field's result. For example, equal
            // PanelIds and NumActive 2 against 5 give -1.
            if (Compare(PanelId, other.PanelId, out var temp) || 
                Compare(NumActive, other.NumActive, out temp) ||
                Compare(NumPending, other.NumPending, out temp) ||
                Compare(NumAcknowledged, other.NumAcknowledged, out temp) ||
                Compare(NumLockoutTagOut, other.NumLockoutTagOut, out temp) ||
                Compare(NumForcedOn, other.NumForcedOn, out temp)) return temp;
            if (Compare(Name, other.Name, out temp) ||
                Compare(ProcessTag, other.ProcessTag, out temp) ||
                Compare(Location, other.Location, out temp)) return temp;

            // ToDictionary throws ArgumentException if a panel holds two circuits with the same
            // CircuitId.
            var circuitDictionary = Circuits.ToDictionary(c => c.CircuitId);
            var otherCircuitDictionary = other.Circuits.ToDictionary(c => c.CircuitId);
            
            // Takes the symmetric difference of the circuit ids: an id present on only one side
            // returns -1, and swapping the operands still gives -1.
            if (circuitDictionary.Keys.Except(otherCircuitDictionary.Keys)
                                      .Concat(otherCircuitDictionary.Keys.Except(circuitDictionary.Keys))
                                      .Any())
            {
                return -1;
            }

            // The id sets are equal at this point, so the indexer cannot miss; any circuit that
            // compares non-zero returns -1.
            if (circuitDictionary.Any(entry => otherCircuitDictionary[entry.Key].CompareTo(entry.Value) != 0))
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Copies the five counts and, for each incoming circuit found here by CircuitId, its three
        /// alarm counts. Names, location, reading and circuit flags stay unchanged. Incoming
        /// circuits with no match here are ignored rather than added.
        /// </summary>
        public void LoadFromOther(SiteOverviewPanelView updatedPanel)
        {
            NumAcknowledged = updatedPanel.NumAcknowledged;
            NumPending = updatedPanel.NumPending;
            NumActive = updatedPanel.NumActive;
            NumForcedOn = updatedPanel.NumForcedOn;
            NumLockoutTagOut = updatedPanel.NumLockoutTagOut;

            foreach (var ckt in updatedPanel.Circuits)
            {
                var circuit =
                    Circuits.FirstOrDefault(c => c.CircuitId.Equals(ckt.CircuitId));

                if (circuit == null) continue;
                // Skips circuits whose compared fields all match. A circuit that differs in other
                // compared fields still passes and has its alarm counts rewritten.
                if (ckt.CompareTo(circuit) == 0) continue;

                circuit.NumberOfAcknowledgedAlarms = ckt.NumberOfAcknowledgedAlarms;
                circuit.NumberOfPendingAlarms = ckt.NumberOfPendingAlarms;
                circuit.NumberOfActiveAlarms = ckt.NumberOfActiveAlarms;
            }
        }

        /// <summary>
        /// Both helpers store the comparison in result and return true when it is non-zero, the
        /// form the || chains in CompareTo need.
        /// </summary>
        internal static bool Compare<T>(T int1, T int2, out int result) where T : IComparable
        {
            result = int1.CompareTo(int2);
            return result != 0;
        }

        /// <summary>
        /// For string arguments this non-generic overload is chosen over the generic one, so names
        /// compare ordinally.
        /// </summary>
        internal static bool Compare(string str1, string str2, out int result)
        {
            result = String.Compare(str1, str2, StringComparison.Ordinal);
            return result != 0;
        }
    }
}
