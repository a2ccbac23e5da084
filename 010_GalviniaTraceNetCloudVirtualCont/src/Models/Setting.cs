/*
 * Holds one device setting, whose value sits in a private field so it can change after
 * construction.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models
{
    public record Setting(DeviceAddress DeviceAddress, EmbryxCircuitSetting SettingType, UnitValue UnitValue)
    {
        private UnitValue _unitValue = UnitValue;

        /// <summary>
        /// Record equality and hash code include this field, so updating it changes how the setting
        /// compares.
        /// </summary>
        public void UpdateUnitValue(UnitValue newUnitValue) =>this._unitValue = newUnitValue;

        public UnitValue UnitValue
        {
            get => this._unitValue;
            init => this._unitValue = value;
        }
    }

}
