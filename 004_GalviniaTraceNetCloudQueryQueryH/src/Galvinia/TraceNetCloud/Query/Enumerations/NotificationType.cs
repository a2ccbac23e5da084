namespace Galvinia.TraceNetCloud.Query.Enumerations
{
    /// <summary>
    /// Represents different types of notifications that can be sent about device status.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// An active alarm has been triggered on device.
        /// This notification type will include detail about in which circuit the alarm was triggered.
        /// </summary>
        ActiveAlarm = 0,

        /// <summary>
        /// An active alarm has been acknowledged on device.
        /// This notification type will include detail about in which circuit the alarm was triggered.
        /// </summary>
        AcknowledgedAlarm = 1,

        /// <summary>
        /// There is a communication error with the device.
        /// </summary>
        CommsError = 2
    }
}
