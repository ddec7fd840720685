/*
 * Bit flags for the communication accessories a device has. The [Flags] attribute lets values be
 * combined with bitwise OR, so Bluetooth | Wifi is 0x00000006.
 */
using System;

namespace PrivaZo.ControllerTools.Common.Device
{
    [Flags]
    public enum AccessoryFlags
    {
        None = 0x00000000,
        PowerLineCommunication = 0x00000001,
        Bluetooth = 0x00000002,
        Wifi = 0x00000004,
        Reserved4 = 0x00000008,
        Reserved5 = 0x00000010,
        Reserved6 = 0x00000020,
        Reserved7 = 0x00000040,
        Reserved8 = 0x00000080,
        Reserved9 = 0x00000100,
        Reserved10 = 0x00000200,
        Reserved11 = 0x00000400,
        Reserved12 = 0x00000800,
        Reserved13 = 0x00001000,
        Reserved14 = 0x00002000,
        Reserved15 = 0x00004000,
        Reserved16 = 0x00008000,
        /// <summary>
        /// Bits 16 to 23 are User1 to User8. The low sixteen bits hold the three named accessories
        /// and Reserved4 to Reserved16.
        /// </summary>
        User1 = 0x00010000,
        User2 = 0x00020000,
        User3 = 0x00040000,
        User4 = 0x00080000,
        User5 = 0x00100000,
        User6 = 0x00200000,
        User7 = 0x00400000,
        User8 = 0x00800000,
    }
}
