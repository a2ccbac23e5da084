/*
 * Declares creating a process tag from a caller-chosen Guid and a name.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions
{
	public interface ICreateProcessTagService
	{
		void CreateProcessTag(Guid processTagId, string processTagName);
	}
}
