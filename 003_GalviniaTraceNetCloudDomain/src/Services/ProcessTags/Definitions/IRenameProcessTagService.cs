/*
 * Declares renaming a process tag, found by Guid id, to a new name.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.ProcessTags.Definitions
{
	public interface IRenameProcessTagService
    {
        void RenameProcessTag(Guid processTagId, string newProcessTagName);
    }
}
