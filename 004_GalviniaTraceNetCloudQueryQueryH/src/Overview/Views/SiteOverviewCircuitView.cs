/*
 * One circuit row of the site overview, filled by Dapper from the overview procedure or built
 * through the full constructor. It carries panel and circuit identity, names, alarm counts, status
 * flags and a reading. CompareTo gives a field-by-field order, which SiteOverviewPanelView uses to
 * detect whether a circuit changed. CircuitNumberDisplay formats the number for display.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views
{
    public class SiteOverviewCircuitView : IComparable<SiteOverviewCircuitView>
    {
        public Guid PanelId { get; set; }

        public string PanelName { get; set; }

        public Guid CircuitId { get; set; }

        public string ExternalId { get; set; }

        public int CircuitNumber { get; set; }

        /// <summary>
        /// Numbers up to 255 print in decimal, numbers up to 16777215 (0xFFFFFF) as six hex digits,
        /// and larger ones as eight. For example, 42 shows as "42", 256 as "000100" and 16777216 as
        /// "01000000". Negative numbers fall into the first branch and print in decimal.
        /// </summary>
        public string CircuitNumberDisplay
        {
            get
            {
                if (CircuitNumber <= 255)
                {
                    return CircuitNumber.ToString();
                }

                if (CircuitNumber <= 16777215)
                {
                    return CircuitNumber.ToString("X6");
                }

                return CircuitNumber.ToString("X8");
            }
        }

        public string CircuitName { get; set; }

        public string LocationName { get; set; }

        /// <summary>
        /// Starts as empty rather than null, so a result set without this column leaves it empty.
        /// </summary>
        public string ProcessTagName { get; set; } = String.Empty;

        public int NumberOfActiveAlarms { get; set; }

        public int NumberOfPendingAlarms { get; set; }

        public int NumberOfAcknowledgedAlarms { get; set; }

        public bool CommError { get; set; }

        public DeviceRegistrationStatus Status { get; set; }

        public bool IsDisabled { get; set; }

        public bool LockoutTagOut { get; set; }

        /// <summary>
        /// These two properties have no setter; Dapper fills them through their backing fields
        /// when the query returns a column of that name, and leaves them at their defaults otherwise.
        /// </summary>
        public bool IsForcedOn { get; }

        public string PowerState { get; }

        public string Value { get; set; }

        public string Unit { get; set; }

        public string ReadingType { get; set; }

        public bool ShowInList { get; set; }

        public SiteOverviewCircuitView() { }

        /// <summary>
        /// The numberOfAcknowledgingAlarms argument is stored in NumberOfPendingAlarms. Among the
        /// code shown, this constructor is the only place that sets the getter-only IsForcedOn and
        /// PowerState.
        /// </summary>
        public SiteOverviewCircuitView(Guid panelId,
            string panelName,
            Guid circuitId,
            int circuitNumber,
            string circuitName,
            string locationName,
            string processTagName,
            int numberOfActiveAlarms,
            int numberOfAcknowledgingAlarms,
            int numberOfAcknowledgedAlarms,
            bool commError,
            DeviceRegistrationStatus status,
            bool isDisabled,
            bool lockoutTagOut, 
            bool isForcedOn,
            string powerState,
            string value,
            string unit,
            string readingType,
            bool showInList)
        {
            PanelId = panelId;
            PanelName = panelName;
            CircuitId = circuitId;
            CircuitNumber = circuitNumber;
            CircuitName = circuitName;
            LocationName = locationName;
            ProcessTagName = processTagName;
            NumberOfActiveAlarms = numberOfActiveAlarms;
            NumberOfPendingAlarms = numberOfAcknowledgingAlarms;
            NumberOfAcknowledgedAlarms = numberOfAcknowledgedAlarms;
            CommError = commError;
            Status = status;
            IsDisabled = isDisabled;
            LockoutTagOut = lockoutTagOut;
            IsForcedOn = isForcedOn;
            PowerState = powerState;
            Value = value;
            Unit = unit;
            ReadingType = readingType;
            ShowInList = showInList;
        }

        /// <summary>
        /// Compares PanelId first, then the remaining fields in declaration order, and returns the
        /// first non-zero result; a null other returns 1. IsForcedOn, PowerState, Value, Unit,
        /// ReadingType and ShowInList take no part, so two circuits that differ only in those
        /// compare as 0.
        /// </summary>
        public int CompareTo(SiteOverviewCircuitView other)
        {
            if (ReferenceEquals(this, other)) return 0;
            if (other is null) return 1;

            var panelIdComparison = PanelId.CompareTo(other.PanelId);
            if (panelIdComparison != 0) return panelIdComparison;

            // Ordinal comparison is case-sensitive and culture-independent, and a null string
            // sorts before any non-null one.
            var panelNameComparison = string.Compare(PanelName, other.PanelName, StringComparison.Ordinal);
            if (panelNameComparison != 0) return panelNameComparison;

            var circuitIdComparison = CircuitId.CompareTo(other.CircuitId);
            if (circuitIdComparison != 0) return circuitIdComparison;

            var externalIdComparison = string.Compare(ExternalId, other.ExternalId, StringComparison.Ordinal);
            if (externalIdComparison != 0) return externalIdComparison;

            var circuitNumberComparison = CircuitNumber.CompareTo(other.CircuitNumber);
            if (circuitNumberComparison != 0) return circuitNumberComparison;

            var circuitNameComparison = string.Compare(CircuitName, other.CircuitName, StringComparison.Ordinal);
            if (circuitNameComparison != 0) return circuitNameComparison;

            var locationNameComparison = string.Compare(LocationName, other.LocationName, StringComparison.Ordinal);
            if (locationNameComparison != 0) return locationNameComparison;

            var processTagNameComparison = string.Compare(ProcessTagName, other.ProcessTagName, StringComparison.Ordinal);
            if (processTagNameComparison != 0) return processTagNameComparison;

            var numberOfActiveAlarmsComparison = NumberOfActiveAlarms.CompareTo(other.NumberOfActiveAlarms);
            if (numberOfActiveAlarmsComparison != 0) return numberOfActiveAlarmsComparison;

            var numberOfPendingAlarmsComparison = NumberOfPendingAlarms.CompareTo(other.NumberOfPendingAlarms);
            if (numberOfPendingAlarmsComparison != 0) return numberOfPendingAlarmsComparison;

            var numberOfAcknowledgedAlarmsComparison = NumberOfAcknowledgedAlarms.CompareTo(other.NumberOfAcknowledgedAlarms);
            if (numberOfAcknowledgedAlarmsComparison != 0) return numberOfAcknowledgedAlarmsComparison;

            // For bool, false sorts before true; the enum Status below compares by its underlying
            // value.
            var commErrorComparison = CommError.CompareTo(other.CommError);
            if (commErrorComparison != 0) return commErrorComparison;


            var statusComparison = Status.CompareTo(other.Status);
            if (statusComparison != 0) return statusComparison;

            var isDisabledComparison = IsDisabled.CompareTo(other.IsDisabled);
            if (isDisabledComparison != 0) return isDisabledComparison;

            var lockoutTagOutComparison = LockoutTagOut.CompareTo(other.LockoutTagOut);
            if (lockoutTagOutComparison != 0) return lockoutTagOutComparison;

            // Zero means every compared field matched; LoadFromOther relies on this to skip
            // unchanged circuits.
            return 0;
        }
    }
}
