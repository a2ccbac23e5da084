/*
 * Attribute holding two flags, both true by default, which EnumExtensions.ControllerProperties
 * reads from an enum member.
 */
using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Attributes;

public class ControllerPropertiesAttribute : Attribute
{
    public bool SendControllerAddChild { get; }
    public bool SendCircuitAddChild { get; }

    public ControllerPropertiesAttribute(bool sendControllerAddChild = true, bool sendCircuitAddChild = true)
    {
        SendControllerAddChild = sendControllerAddChild;
        SendCircuitAddChild = sendCircuitAddChild;
    }
}
