using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Validation.Bridge
{
	/// <summary>
	/// Returns nothing, so a panel that cannot be placed has to be rejected some other way, such as
	/// an exception.
	/// </summary>
	public interface IBridgeValidator
    {
        /// <summary>
        /// Validates whether the panel can be added to the current bridge
        /// </summary>
        void CanAddPanelToBridge(PanelBase panel);
    }
}
