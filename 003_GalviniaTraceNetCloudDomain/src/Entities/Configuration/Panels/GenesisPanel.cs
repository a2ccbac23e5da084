using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels
{
    /// <summary>
    /// Defines an Genesis panel.
    /// </summary>
    public class GenesisPanel : PanelBase
    {
	    /// <summary>
	    /// Inits the object and sets the panel type readonly prop plus the Bonefish id.
	    /// </summary>
	    /// <param name="panelId">The unique ID of the panel.</param>
	    /// <param name="name">The panel name.</param>
	    /// <param name="bonefishId">The unique ID of the Bonefish the panel sits on.</param>
	    /// <param name="settings">Panel settings.</param>
	    /// <param name="controllers">Associated controllers.</param>
	    public GenesisPanel(Guid panelId, string name, Guid bonefishId, IEnumerable<PanelSetting>? settings = null, IEnumerable<ControllerBase>? controllers = null) :
		    base(panelId, name, bonefishId, settings, controllers) { }

	    /// <inheritdoc />
	    public override DeviceType PanelType => DeviceType.GenesisPanel;
	    
	    /// <summary>
	    /// Rehydration constructor: only DCM controllers can be passed in, in line with
	    /// SupportedControllers, and ExternalId is set here.
	    /// </summary>
	    public GenesisPanel(Guid panelId, 
							string name, 
							string externalId,
							Guid bonefishId, 
							IEnumerable<PanelSetting> settings, 
							IEnumerable<DCM> dcms) 
			: base(panelId, name, bonefishId, settings, dcms) { 
			// Left null by the shorter constructor, which CreateNew uses.
			ExternalId = externalId;
		}
	    
	    /// <summary>
		/// Returns the max supported circuits for this panel type.
		/// </summary>
		public override int MaxCircuits => 72;
		/// <summary>
		/// The external (Embryx) ID of the panel.
		/// </summary>
		public string ExternalId { get; private set; }
		/// <summary>
		/// Available controller information
		/// </summary>
		public IEnumerable<DCM> DCMs => this.Controllers.OfType<DCM>();

		/// <inheritdoc />
		public override IEnumerable<Type> SupportedControllers => new List<Type>(){typeof(DCM)};

		#region Factory Method
		/// <summary>
		/// Creates a new GenesisPanel indicating all required side-effects triggerd by this command 
		/// and raising the PanelCreatedEvent.
		/// </summary>
		/// <param name="panelId">The GenesisPanel Id.</param>
		/// <param name="name">The GenesisPanel name.</param>
		/// <param name="bonefishId">The bonefishId property of this panel.</param>
		public static GenesisPanel CreateNew(Guid panelId, string name, Guid bonefishId)
		{
			// The new panel starts with no ExternalId.
			var panel = new GenesisPanel(panelId, name, bonefishId);
			panel.RaiseEvent(new PanelCreatedEvent(panel));
	        
			return panel;
		}
		#endregion

		#region ChangeSerialNumber

		/// <summary>
		/// Reassigns an Id to the device, replacing the existing serial number on the embryx id for a new serial number.
		/// </summary>
		/// <param name="serialNumber"></param>
		public void ChangeSerialNumber(BridgeSerialNumber serialNumber)
		{
			var current = new EmbryxId(this.ExternalId);
			
			// Raises no event when the serial number already matches.
			if (current.SerialNumber == (string)serialNumber)
				return;

			var newExternalId = current.ChangeSerialNumber((string)serialNumber);
			
			this.ExternalId = newExternalId.ExternalId;
			
			// Raised only after ExternalId has been updated, so handlers that read the panel see
			// the new value.
			this.RaiseEvent(new GenesisPanelSerialNumberChangedEvent(this.PanelId, current, newExternalId));
		}
		#endregion
    }
}
