/*
 * Body of the comm-status route; the controller unpacks both properties rather than passing the
 * object.
 */
using System;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class CommStatusChangeMessage
{
    public Guid DeviceId { get; set; }
    public bool IsAvailable { get; set; }
}
