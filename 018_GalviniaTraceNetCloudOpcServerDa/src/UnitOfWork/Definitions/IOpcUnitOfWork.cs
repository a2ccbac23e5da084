using System;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions
{
	/// <summary>
	/// The unit of work owns the disposal of the context it exposes.
	/// </summary>
	public interface IOpcUnitOfWork : IUnitOfWork, IDisposable
	{
		/// <summary>
		/// Access this when you need a context and did not pass one in, otherwise pass it in.
		/// By default this will come from a Scoped provider which all repositories will share
		/// if they did not have a context passed in.
		/// </summary>
		OpcContext CurrentContext { get; }
	}
}
