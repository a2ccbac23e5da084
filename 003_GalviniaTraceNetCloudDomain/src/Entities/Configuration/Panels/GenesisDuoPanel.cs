using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels
{
    /// <summary>
    /// Defines an Genesis Duo panel.
    /// </summary>
    public class GenesisDuoPanel : PanelBase
    {
        /// <summary>
        /// Inits the object and sets the panel type readonly prop plus the Bonefish id.
        /// </summary>
        /// <param name="panelId">The unique ID of the panel.</param>
        /// <param name="name">The panel name.</param>
        /// <param name="bonefishId">The unique ID of the Bonefish the panel sits on.</param>
        /// <param name="settings">Panel settings.</param>
        /// <param name="controllers">Controllers on the panel.</param>
        public GenesisDuoPanel(Guid panelId, string name, Guid bonefishId, IEnumerable<PanelSetting>? settings = null, 
	        IEnumerable<ControllerBase>? controllers = null) : base(panelId, name, bonefishId, settings, controllers) { }

        /// <inheritdoc />
        public override DeviceType PanelType => DeviceType.GenesisDuoPanel;
		/// <summary>
		/// The rehydration constructor sets ExternalId; the shorter constructor leaves it null, so
		/// ChangeSerialNumber on a panel built that way parses a null ID.
		/// </summary>
		public GenesisDuoPanel(Guid panelId, 
								string name, 
								string externalId, 
								Guid bonefishId, 
								IEnumerable<PanelSetting> settings, 
								IEnumerable<ControllerBase> controllers) 
			: base(panelId, name, bonefishId, settings, controllers) {
			// Set only here; afterwards it changes only through ChangeSerialNumber.
			ExternalId = externalId;
		}

		/// <summary>
		/// Returns the max supported circuits for this panel type.
		/// </summary>
		public override int MaxCircuits => 2;
		/// <summary>
		/// Holds the panel's Embryx ID, with a private setter so changes go through
		/// ChangeSerialNumber and raise an event.
		/// </summary>
		public string ExternalId { get; private set; }
		
		/// <inheritdoc />
		public override IEnumerable<Type> SupportedControllers => 
	        new List<Type>()
	        {
		        typeof(GenesisDuo),
		        typeof(GenesisDuoWithLimiter),
		        typeof(Limiter)
	        };

		#region Factory Method
        /// <summary>
        /// Creates a new GenesisDuoPanel indicating all required side-effects triggerd by this command 
        /// and raising the PanelCreatedEvent.
        /// </summary>
        /// <param name="panelId">The GenesisDuoPanel Id.</param>
        /// <param name="name">The GenesisDuoPanel name.</param>
        /// <param name="bonefishId">The bonefishId property of this panel.</param>
        public static GenesisDuoPanel CreateNew(Guid panelId, string name, Guid bonefishId)
        {
	        // Goes through the shorter constructor, so a newly created panel has no ExternalId.
	        var panel = new GenesisDuoPanel(panelId, name, bonefishId);
	        panel.RaiseEvent(new PanelCreatedEvent(panel));
	        
            return panel;
        }
        #endregion

        #region ChangeSerialNumber

        /// <summary>
		/// Reassigns an ID to the device, replacing the existing serial number on the embryx id for a new serial number.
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
			
			// The event carries the old and new Embryx IDs so listeners can update both.
			this.RaiseEvent(new GenesisDuoPanelSerialNumberChangedEvent(this.PanelId, current, newExternalId));
		}
        #endregion
	}
}
