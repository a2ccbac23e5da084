/*
 * Describes one system alert. The stored columns are init-only, while the display text, icon,
 * style classes, sort rank and restart flag are computed on every read from the alert type or
 * severity through switch tables. A type or severity missing from a table falls to an empty
 * string, false, or rank 3.
 */
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Alerts.Model;

public class ActiveSystemAlertViewItem
{
    public long SystemAlertId { get; init; }
    public SystemAlertType SystemAlertType { get; init; }
    /// <summary>
    /// Keeps "None" when no value is supplied, and OccurredAt defaults to the construction time in
    /// UTC.
    /// </summary>
    public string? SystemAlertState { get; init; } = "None";
    public string? AssociatedItem { get; init; }
    /// <summary>
    /// True only for ServiceStopped, MessageBusStopped and DeviceDisconnected.
    /// </summary>
    public bool AllowRestart => GetActionOptions();
    /// <summary>
    /// Critical maps to 1 and Warning to 2; every other severity, including Information, maps to 3,
    /// so ascending order lists critical alerts first.
    /// </summary>
    public int SortOrder => GetSortOrder();
    public SystemAlertSeverity SystemAlertSeverity { get; init; }
    public string SeverityStyle => GetSeverityStyle() ?? string.Empty;
    public string Description => GetDescription() ?? string.Empty;
    public string Recommendation => GetRecommendation() ?? string.Empty;
    public string Icon => GetIcon() ?? string.Empty;
    public DateTimeOffset OccurredAt { get; init; } = DateTimeOffset.UtcNow;
    public string? CreatedBy { get; init; }
    public DateTimeOffset CreatedDate { get; init; }

    /// <summary>
    /// DeviceDisconnected has no entry here, in the recommendation table or in the icon table, so
    /// it shows empty text and no icon while AllowRestart is still true for it.
    /// </summary>
    private string GetDescription()
    {
        return SystemAlertType switch
        {
            SystemAlertType.FirmwareMismatch => "Devices are not all on the same firmware version.",
            SystemAlertType.LowDatabaseSpace => "Database running low on memory.",
            SystemAlertType.ServiceStopped => "Service has stopped running.",
            SystemAlertType.GatewayStopped => "Communication with Gateway has stopped.",
            SystemAlertType.MessageBusStopped => "Communication with RabbitMQTT has stopped.",
            SystemAlertType.QueueBackup => "Queue has backed up.",
            _ => ""
        };
    }
    private string GetRecommendation()
    {
        return SystemAlertType switch
        {
            SystemAlertType.FirmwareMismatch => "Compare all Device's firmware versions on Network Management Page. Devices on older firmware may run into communication issues.",
            SystemAlertType.LowDatabaseSpace => "Clear up memory on installed machine. This can include uninstalling unused programs and deleting unnecessary files. If memory runs out Genesis Server won't be able to update data.",
            SystemAlertType.ServiceStopped => "Service has stopped running. Click Service under 'Services' and click 'Start' to begin service again. Check logs if service continues to fail.",
            SystemAlertType.GatewayStopped => "Communication with Gateway has stopped. Try restarting the gateway, if necessary try updating the gateway package via Network Management or USB.",
            SystemAlertType.MessageBusStopped => "Ensure all Receiver Services are running. Make sure rabbit configuration is valid and pointing to the correct instance.",
            SystemAlertType.QueueBackup => "Queue messages are being consumed at a diminished rate. Open the RabbitMQ Management Console and check on the Queue health. If the ACK rate is 0, stop the associated service and let it restart.",
            _ => ""
        };
    }

    /// <summary>
    /// Returns space-separated class names. Information and unknown severities both give an empty
    /// string, so they render with no severity styling.
    /// </summary>
    private string GetSeverityStyle()
    {
        return SystemAlertSeverity switch
        {
            SystemAlertSeverity.Critical => "text-danger mdi mdi-close-circle-outline",
            SystemAlertSeverity.Warning => "text-warning mdi mdi-alert-outline",
            SystemAlertSeverity.Information => "",
            _ => ""
        };
    }

    /// <summary>
    /// FirmwareMismatch and GatewayStopped share one icon, and MessageBusStopped and QueueBackup
    /// share another, so the icon alone does not identify the type.
    /// </summary>
    private string GetIcon()
    {
        return SystemAlertType switch
        {
            SystemAlertType.FirmwareMismatch => "mdi-server-network",
            SystemAlertType.LowDatabaseSpace => "mdi-database",
            SystemAlertType.ServiceStopped => "mdi-cog-outline",
            SystemAlertType.GatewayStopped => "mdi-server-network",
            SystemAlertType.MessageBusStopped => "mdi-rabbit",
            SystemAlertType.QueueBackup => "mdi-rabbit",
            _ => ""
        };
    }

    /// <summary>
    /// Ranks depend only on severity, so alerts of equal severity tie here.
    /// </summary>
    private int GetSortOrder()
    {
        return SystemAlertSeverity switch
        {
            SystemAlertSeverity.Critical => 1,
            SystemAlertSeverity.Warning => 2,
            _ => 3
        };
    }

    private bool GetActionOptions()
    {
        return SystemAlertType switch
        {
            SystemAlertType.FirmwareMismatch => false,
            SystemAlertType.LowDatabaseSpace => false,
            SystemAlertType.ServiceStopped => true,
            SystemAlertType.GatewayStopped => false,
            SystemAlertType.MessageBusStopped => true,
            SystemAlertType.QueueBackup => false,
            SystemAlertType.DeviceDisconnected => true,
            _ => false
        };
    }
}
