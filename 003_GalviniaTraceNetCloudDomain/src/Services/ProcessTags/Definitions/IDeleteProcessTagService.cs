/*
 * Declares deleting a process tag identified by its Guid id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions
{
	public interface IDeleteProcessTagService
	{
		void DeleteProcessTag(Guid processTagId);
	}
}
