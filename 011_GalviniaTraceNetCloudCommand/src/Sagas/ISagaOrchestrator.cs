/*
 * Starts a saga from a source; contravariance lets base-type orchestrators accept derived sources.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas;

public interface ISagaOrchestrator<in T>
{
    void Begin(T source);
}
