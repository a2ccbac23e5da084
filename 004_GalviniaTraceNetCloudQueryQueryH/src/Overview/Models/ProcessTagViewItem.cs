/*
 * Pairs a process tag id with its name; it holds no logic.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Models
{
    public class ProcessTagViewItem
    {
        public Guid ProcessTagId { get; set; }

        public string ProcessTagName { get; set; }
    }
}
