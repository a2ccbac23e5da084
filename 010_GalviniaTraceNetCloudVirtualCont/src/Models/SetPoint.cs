using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models
{
    /// <summary>
    /// Alarm state is held as two flags, active and acknowledged; a fresh set point is inactive and
    /// acknowledged, which reads as Normal.
    /// </summary>
    public record SetPoint
    {
        private bool _isActive = false;
        private bool _isAcked = true;

        public SetPoint(Setting setting, ISetPointEvaluationStrategy evaluationStrategy, EmbryxAlarmState alarmState = EmbryxAlarmState.Normal)
        {
            this.Setting = setting;
            // Drops the trailing "Alarm" from the setting type name, so a type named "HighAlarm"
            // gives "High"; a name shorter than five characters throws.
            this.AlarmType = this.Setting.SettingType.ToString()[..^"Alarm".Length];
            this.EvaluationStrategy = evaluationStrategy;
            this.AlarmState = alarmState;
        }

        public Setting Setting { get; }
        public string AlarmType { get; }

        private ISetPointEvaluationStrategy EvaluationStrategy { get; }
        public EmbryxAlarmState AlarmState
        {
            private init
            {
                // Normal and Acknowledged start acknowledged; any other state starts
                // unacknowledged, and only Normal starts inactive.
                this._isAcked = value == EmbryxAlarmState.Normal || value == EmbryxAlarmState.Acknowledged;
                this._isActive = value != EmbryxAlarmState.Normal;
            }

            get
            {

                return this._isActive ?
                     this._isAcked ? EmbryxAlarmState.Acknowledged : EmbryxAlarmState.Active
                    : EmbryxAlarmState.Normal;


            }
        }

        //evaluate the alarm
        public bool EvaluationOfReadingChangesAlarm((UnitValue Low, UnitValue High) newCalculatedTemperatures)
        {
            var isActive = AlarmIsActive(newCalculatedTemperatures);
            // Returns true only when the active flag flips, so repeated readings on the same side
            // of the set point report no change.
            if (this._isActive == isActive) return false;

            this._isActive = isActive;
            // Becoming active always needs a new acknowledgement, while clearing counts as
            // acknowledged so the state reads Normal.
            this._isAcked = !this._isActive;

            return true;
        }

        public bool TryAckAlarm(string alarmType)
        {
            // Matching ignores case, and acknowledging an already acknowledged alarm reports
            // false.
            if (!AlarmType.Equals(alarmType, StringComparison.InvariantCultureIgnoreCase)
                || this._isAcked) return false;

            this._isAcked = true;
            return true;
        }



        private bool AlarmIsActive((UnitValue Low, UnitValue High) newCalculatedTemperatures)
        {
            return this.EvaluationStrategy.Evaluate(newCalculatedTemperatures, this.Setting.UnitValue);
        }
    }
}
