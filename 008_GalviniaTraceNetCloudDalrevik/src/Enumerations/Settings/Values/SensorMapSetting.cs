/*
 * Bit-flag map over up to 32 sensors held in an int, where Sensor n is bit n-1 and None sets no
 * bits, so Sensor1 | Sensor3 is 0x05.
 */
using System;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    [Flags]
    public enum SensorMapSetting
    {
        None=0x00,
        Sensor1 = 0x01,
        Sensor2 = 0x02,
        Sensor3 = 0x04,
        Sensor4 = 0x08,
        Sensor5 = 0x10,
        Sensor6 = 0x20,
        Sensor7 = 0x40,
        Sensor8 = 0x80,
        Sensor9 = 0x100,
        Sensor10 = 0x200,
        Sensor11 = 0x400,
        Sensor12 = 0x800,
        Sensor13 = 0x1000,
        Sensor14 = 0x2000,
        Sensor15 = 0x4000,
        Sensor16 = 0x8000,
        Sensor17 = 0x010000,
        Sensor18 = 0x020000,
        Sensor19 = 0x040000,
        Sensor20 = 0x080000,
        Sensor21 = 0x100000,
        Sensor22 = 0x200000,
        Sensor23 = 0x400000,
        Sensor24 = 0x800000,
        Sensor25 = 0x1000000,
        Sensor26 = 0x2000000,
        Sensor27 = 0x4000000,
        Sensor28 = 0x8000000,
        Sensor29 = 0x10000000,
        Sensor30 = 0x20000000,
        Sensor31 = 0x40000000,
        /// <summary>
        /// 0x80000000 exceeds int.MaxValue, so the unchecked cast stores only the sign bit and
        /// Sensor32 equals int.MinValue; any map that contains it is negative when read as an int.
        /// </summary>
        Sensor32 = unchecked((int)0x80000000)
    }
}
