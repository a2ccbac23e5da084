namespace Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts
{
    /// <summary>
    /// These numeric values may be stored or sent as numbers, so renumbering existing members
    /// changes their meaning. None = 0 is the default of an unset field.
    /// </summary>
    public enum SystemAlertType
    {
        // A second name on a value is the name the web UI reads or the health monitor writes for the
        // same alert. Each follows its first name, so the values stay in order and ToString (stored
        // in the database) gives the first name; the stored name parses back to the same value.
        None = 0,
        FirmwareMismatch = 1,
        FirmwareVersion = FirmwareMismatch,
        DbLowStorage = 2,
        LowDatabaseSpace = DbLowStorage,
        SqlDriveSpaceAvailabilityLow = DbLowStorage,
        ServiceStopped = 3,
        ServiceUp = ServiceStopped,
        GatewayNoComms = 4,
        GatewayStopped = GatewayNoComms,
        GatewayConnection = GatewayNoComms,
        MessageBrokerOffline = 5,
        MessageBrokerCantConnect = 6,
        MessageBusStopped = MessageBrokerCantConnect,
        RabbitMQConnectivity = MessageBrokerCantConnect,
        MessageBrokerNoComms = 7,
        MessageConsumptionSlow = 8,
        QueueBackup = MessageConsumptionSlow,
        BackedUpMessageBroker = MessageConsumptionSlow,
        DeviceDisconnected = 9
    }

    /// <summary>
    /// The byte base type keeps stored values within 0 to 255.
    /// </summary>
    public enum SystemAlertSeverity : byte
    {
        None = 0,
        Warning = 1,
        // The health monitor's names for the same levels follow the first names.
        Medium = Warning,
        Critical = 2,
        High = Critical,
        Information = 3,
        Low = Information
    }

    /// <summary>
    /// Active is 0, so a default or unset state reads as Active rather than Inactive.
    /// </summary>
    public enum SystemAlertState : byte
    {
        Active = 0,
        // The health monitor's names: Critical is a failed check, written as Active so the web UI
        // lists it; Okay a healthy one, written as Inactive.
        Critical = Active,
        Inactive = 1,
        Okay = Inactive,
    }
}
