/*
 * Marker attribute with no data; only its presence on a target matters.
 */
using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

public class HideInUISelectionAttribute : Attribute
{
    public HideInUISelectionAttribute() { }
}
