/*
 * Records a request to change one controller setting before the change takes effect. It holds the
 * controller's identity, the EmbryxControllerSetting being changed, the current and requested
 * value strings, the unit string and a device index. ToSettingChangeMessage flattens most of these
 * into an anonymous object for outgoing messages.
 */
using System;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerSettingChangeRequestedEvent : DomainEventBase<ControllerSettingChangeRequestedEvent>,ICreateSettingChangeMessage
    {
        public ControllerSettingChangeRequestedEvent(Guid controllerId, string controllerName, string externalId,
            EmbryxControllerSetting settingType, string currentValue, string requestedValue, string unit, byte deviceIndex)
        {
            ControllerId = controllerId;
            ControllerName = controllerName;
            ExternalId = externalId;
            SettingType = settingType;
            CurrentValue = currentValue;
            RequestedValue = requestedValue;
            Unit = unit;
            DeviceIndex = deviceIndex;
        }

        public Guid ControllerId { get; }
        public string ControllerName { get; }
        /// <summary>
        /// This is the constant "Controller" for every instance, and it goes into the message as
        /// DeviceType.
        /// </summary>
        public string DeviceType => "Controller";
        public string ExternalId { get; }
        public EmbryxControllerSetting SettingType { get; }
        public string CurrentValue { get; }
        public string RequestedValue { get; }
        public string Unit { get; }
        public byte DeviceIndex { get; }

        /// <summary>
        /// Maps the controller Guid to DeviceId and the name to DeviceName. It writes the setting
        /// as its enum member name and passes the unit through ToDisplayUnit. DeviceIndex is not
        /// included in the message.
        /// </summary>
        public object ToSettingChangeMessage()
        {
            return new
            {
                DeviceId = ControllerId,
                DeviceName = ControllerName,
                DeviceType,
                ExternalId,
                SettingType = SettingType.ToString(),
                Unit = Unit.ToDisplayUnit(),
                CurrentValue,
                RequestedValue
            };
        }
    }
}
