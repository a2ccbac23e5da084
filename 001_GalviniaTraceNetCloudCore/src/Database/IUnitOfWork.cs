/*
 * Defines a disposable unit of work that commits synchronously or asynchronously and reports
 * whether it is disposed.
 */
using System;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.Core.Database
{
    public interface IUnitOfWork : IDisposable
    {
        void Commit();

        Task CommitAsync();

        bool IsDisposed { get; }
    }
}
