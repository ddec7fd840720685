using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    /// <summary>
    /// Marks the PacketType constants that name a type code on the wire.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PacketTypeCode : Attribute
    {
    }
}
