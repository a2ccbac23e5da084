using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels
{
    /// <summary>
    /// Defines a TS66xx series panel. This may hold TS101, TS202, TS366, TS566, AS_TS366 controller's.
    /// </summary>
    public class AccutronPanel : PanelBase
    {
	    /// <summary>
	    /// Inits the object and sets the readonly props.
	    /// </summary>
	    /// <param name="panelId">The unique ID of the Panel.</param>
	    /// <param name="name">The panel name.</param>
	    /// <param name="networkDeviceId"></param>
	    /// <param name="settings"></param>
	    /// <param name="controllers"></param>
	    public AccutronPanel(Guid panelId, string name, Guid? networkDeviceId, IEnumerable<PanelSetting>? settings = null,
		    IEnumerable<ControllerBase>? controllers = null) : base(panelId, name, networkDeviceId, settings, controllers) { }

	    /// <summary>
	    /// The panel type.
	    /// </summary>
	    public override DeviceType PanelType => DeviceType.AccutronPanel;
        /// <summary>
        /// This indicates what controllers supports.
        /// </summary>
        public override IEnumerable<Type> SupportedControllers =>
            new List<Type>()
            {
                typeof(TS101), typeof(TS202), typeof(TS366), typeof(AS_TS366), typeof(TS566)
            };

        /// <summary>
        /// Returns the max supported circuits for this panel type.
        /// </summary>
        public override int MaxCircuits => 500;

		#region Factory Method
		/// <summary>
		/// Creates a new AccutronPanel indicating all required side-effects triggerd by this command and raising the PanelCreatedEvent.
		/// </summary>
		/// <param name="panelId">The AccutronPanel Id.</param>
		/// <param name="panelName">The AccutronPanel name.</param>
		/// <param name="bridgeId">The bridgeId property for this panel.</param>
	    public static AccutronPanel CreateNew(Guid panelId,
		    string panelName, Guid bridgeId)
	    {
		    // The bridge ID is passed in as the panel's network device ID.
		    var panel = new AccutronPanel(panelId, panelName, bridgeId);
		    
		    // Only the factory raises the creation event; the constructor can be used to rebuild a
		    // panel without raising it.
		    panel.RaiseEvent(new PanelCreatedEvent(panel));
		    return panel;
	    }
	    #endregion
    }
}
