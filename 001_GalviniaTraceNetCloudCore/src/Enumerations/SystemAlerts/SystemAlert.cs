namespace Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts
{
    /// <summary>
    /// These numeric values may be stored or sent as numbers, so renumbering existing members
    /// changes their meaning. None = 0 is the default of an unset field.
    /// </summary>
    public enum SystemAlertType
    {
        None = 0,
        FirmwareMismatch = 1,
        DbLowStorage = 2,
        ServiceStopped = 3,
        GatewayNoComms = 4,
        MessageBrokerOffline = 5,
        MessageBrokerCantConnect = 6,
        MessageBrokerNoComms = 7,
        MessageConsumptionSlow = 8
    }

    /// <summary>
    /// The byte base type keeps stored values within 0 to 255.
    /// </summary>
    public enum SystemAlertSeverity : byte
    {
        None = 0,
        Warning = 1,
        Critical = 2
    }

    /// <summary>
    /// Active is 0, so a default or unset state reads as Active rather than Inactive.
    /// </summary>
    public enum SystemAlertState : byte
    {
        Active = 0,
        Inactive = 1,
    }
}
