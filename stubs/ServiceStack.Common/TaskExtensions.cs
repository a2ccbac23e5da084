// Stand-in for the ServiceStack.Common package: AsTaskResult().
namespace ServiceStack;

public static class TaskExtensions
{
    /// <summary>
    /// A task already completed with the given result.
    /// </summary>
    public static Task<T> AsTaskResult<T>(this T result) => Task.FromResult(result);
}
