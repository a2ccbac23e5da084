namespace Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions
{
    /// <summary>
    /// Exposes the context already in use, so repositories share one change tracker.
    /// </summary>
    public interface IEfContextProvider
    {
        /// <summary>
        /// Gets the current context.
        /// </summary>
        /// <value>
        /// The current context.
        /// </value>
        EFContext CurrentContext { get; }
    }
}
