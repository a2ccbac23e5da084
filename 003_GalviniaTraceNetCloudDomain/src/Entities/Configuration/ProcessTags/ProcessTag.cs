using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Events.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags
{
	/// <summary>
	/// ProcessTags are used to map Circuits to processes within an organization.
	/// This facilitates Load Calculations and potential future uses.
	/// </summary>
	public class ProcessTag : DomainEntityBase, IRenamable
	{
		/// <summary>
		/// Constructor for a valid ProcessTag.
		/// </summary>
		/// <param name="processTagId">The unique ID of the Process Tag.</param>
		/// <param name="name">The Process Tag name.</param>
		public ProcessTag(Guid processTagId, string name)
		{
			// No event is raised here, so loading a stored tag does not count as a creation.
			this.ProcessTagId = processTagId;
			this.Name = name;
		}

		/// <summary>
		/// The unique ID of the Process Tag.
		/// </summary>
		public Guid ProcessTagId { get; }

		/// <summary>
		/// The Process Tag name.
		/// </summary>
		public string Name { get; private set; }

		#region Factory Method

		/// <summary>
		/// Creates a new ProcessTag.
		/// Associates all required side-effects for creating a new ProcessTag, including triggering a $ProcessTagCreated event.
		/// </summary>
		/// <param name="processTagId">The unique ID of the Process Tag.</param>
		/// <param name="processTagName">The Process Tag name.</param>
		public static ProcessTag CreateNew(Guid processTagId, string processTagName)
		{
			var processTag = new ProcessTag(processTagId, processTagName);
			// The event carries the whole tag object rather than its ID and name.
			processTag.RaiseEvent(new ProcessTagCreatedEvent(processTag));

			return processTag;
		}

		#endregion

		#region Rename

		/// <summary>
		/// Renames a ProcessTag. This method takes all rules involved in a rename for a ProcessTag into account and triggers all the required side-effects.
		/// </summary>
		/// <param name="newName"></param>
		public void Rename(string newName)
		{
			// The comparison is case-sensitive, so a change in letter case alone is treated as a
			// rename and raises an event.
			if (this.Name == newName)
				return;

			var oldName = this.Name;
			this.Name = newName;
			this.RaiseEvent(new ProcessTagRenamedEvent(this.ProcessTagId, oldName, newName));
		}
		#endregion
	}
}
