/*
 * Outcome of an attempted operation: an error, success, or cancellation.
 */
namespace Galvinia.TraceNetCloud.Configurator.Enumerations;

public enum TryResult
{
    Error,
    Success,
    Cancelled
}
