/*
 * Wraps a hexadecimal string of at most four characters and converts implicitly to and from string
 * and every built-in integer type. Each incoming value becomes a StringHexadecimal first. The
 * StringHexadecimalN constructor then throws ArgumentException if its text is longer than four
 * characters, so these implicit conversions can fail at run time.
 */
using System;
using Galvinia.TraceNetCloud.Core.UtilityTypes.String;

namespace Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal
{
    public record StringHexadecimal4 : StringHexadecimalN
    {
        public StringHexadecimal4(StringHexadecimal Value) : base(Value, 4) { }

        /// <summary>
        /// A string passes through StringNotNullOrWhitespace and then StringHexadecimal before the
        /// length check runs.
        /// </summary>
        public static implicit operator StringHexadecimal4(string value) => new StringHexadecimal4(new StringHexadecimal((StringNotNullOrWhitespace)value));
        /// <summary>
        /// Gives the stored value's string form, which is not padded. ToString instead left-pads to
        /// four characters, so a stored A reads as A here but as 000A from ToString.
        /// </summary>
        public static implicit operator string(StringHexadecimal4 value) => (string)value.Value;

        public static implicit operator StringHexadecimal4(sbyte sbyteValue) => new((StringHexadecimal)sbyteValue);
        public static implicit operator sbyte(StringHexadecimal4 hex) => (sbyte)hex.Value;

        public static implicit operator StringHexadecimal4(byte byteValue) => new((StringHexadecimal)byteValue);
        public static implicit operator byte(StringHexadecimal4 hex) => (byte)hex.Value;

        public static implicit operator StringHexadecimal4(short shortValue) => new((StringHexadecimal)shortValue);
        public static implicit operator short(StringHexadecimal4 hex) => (short)hex.Value;

        public static implicit operator StringHexadecimal4(ushort ushortValue) => new((StringHexadecimal)ushortValue);
        public static implicit operator ushort(StringHexadecimal4 hex) => (ushort)hex.Value;

        /// <summary>
        /// Whether a given int fits depends on the text StringHexadecimal produces for it, measured
        /// against the four-character cap.
        /// </summary>
        public static implicit operator StringHexadecimal4(int intValue) => new((StringHexadecimal)intValue);
        public static implicit operator int(StringHexadecimal4 hex) => (int)hex.Value;


        public static implicit operator StringHexadecimal4(uint uintValue) => new((StringHexadecimal)uintValue);
        public static implicit operator uint(StringHexadecimal4 hex) => (uint)hex.Value;

        public static implicit operator StringHexadecimal4(long longValue) => new((StringHexadecimal)longValue);
        public static implicit operator long(StringHexadecimal4 hex) => (long)hex.Value;

        public static implicit operator StringHexadecimal4(ulong ulongValue) => new((StringHexadecimal)ulongValue);
        public static implicit operator ulong(StringHexadecimal4 hex) => (ulong)hex.Value;

        /// <summary>
        /// A single-value form beside the base's two-value Deconstruct, returning just the stored
        /// hex.
        /// </summary>
        public void Deconstruct(out StringHexadecimal Value) => Value = this.Value;
    }
}
