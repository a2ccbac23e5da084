using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels
{
    /// <summary>
    /// Panel type that supports only NGC30_Module controllers and up to 250 circuits.
    /// </summary>
    public class NGC30Panel : PanelBase
    {
		/// <summary>
		/// Inits the object and sets the readonly props.
		/// </summary>
		/// <param name="panelId">The unique ID of the Panel.</param>
		/// <param name="name">The panel name.</param>
		/// <param name="networkDeviceId"></param>
		/// <param name="settings"></param>
		/// <param name="controllers"></param>
		public NGC30Panel(Guid panelId, string name, Guid? networkDeviceId, IEnumerable<PanelSetting>? settings = null,
			IEnumerable<ControllerBase>? controllers = null) : base(panelId, name, networkDeviceId, settings, controllers) { }

		/// <summary>
		/// The panel type.
		/// </summary>
		public override DeviceType PanelType => DeviceType.NGC30Panel;
		/// <summary>
		/// This indicates what controllers supports.
		/// </summary>
		public override IEnumerable<Type> SupportedControllers =>
			new List<Type>()
			{
				typeof(NGC30_Module)
			};

		/// <summary>
		/// Returns the max supported circuits for this panel type.
		/// </summary>
		public override int MaxCircuits => 250;

		#region Factory Method
		/// <summary>
		/// Creates a new NGC30Panel indicating all required side-effects triggered by this command and raising the PanelCreatedEvent.
		/// </summary>
		/// <param name="panelId">The NGC30Panel Id.</param>
		/// <param name="panelName">The NGC30Panel name.</param>
		/// <param name="bridgeId">The bridgeId property for this panel.</param>
		public static NGC30Panel CreateNew(Guid panelId,
			string panelName, Guid bridgeId)
		{
			// The bridge ID is passed in as the panel's network device ID.
			var panel = new NGC30Panel(panelId, panelName, bridgeId);
		    
			// Only the factory raises the creation event; the constructor does not.
			panel.RaiseEvent(new PanelCreatedEvent(panel));
			return panel;
		}
		#endregion
	}
}
