using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

namespace Galvinia.TraceNetCloud.Command.Interfaces;

/// <summary>
/// Applies a completed card replacement to the controller's stored card mappings.
/// </summary>
public interface IUpdateT2000CardRegistrationService
{
    /// <summary>
    /// Fires DomainEvent associated with replace command to update existing card mappings
    /// for a T2000 controller.
    /// </summary>
    /// <param name="replaceCommand"></param>
    void UpdateCardMappings(ReplaceT2000CardCommand replaceCommand);
}
