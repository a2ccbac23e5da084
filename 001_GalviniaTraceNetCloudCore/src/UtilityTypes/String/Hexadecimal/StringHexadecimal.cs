/*
 * Wraps hexadecimal text as a value that keeps both an upper-cased copy of the text and the number
 * it parses to, and converts to and from every built-in integer type. Text must first pass
 * StringNotNullOrWhitespace and then long.Parse with NumberStyles.HexNumber, so bad input fails
 * when the value is built rather than when it is first used. Numbers come in by being formatted
 * with "X" and re-parsed through the string conversion. They go out from the stored long through
 * checked Convert calls, or a plain cast for ulong. StringHexadecimal1, StringHexadecimal2 and
 * StringHexadecimal16 each build a StringHexadecimal through these same conversions and pass it,
 * with the constant 1, 2 or 16, to the StringHexadecimalN base.
 */
using System;

namespace Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal
{
    public record StringHexadecimal
    {
        /// <summary>
        /// Normalised text that record equality compares, so "ff" and "FF" are equal, while "0FF"
        /// and "FF" are not equal even though both parse to 255.
        /// </summary>
        private readonly StringNotNullOrWhitespace _value;
        /// <summary>
        /// Parsed once in the constructor, so the numeric conversions never parse the text again.
        /// </summary>
        private readonly long _numericValue;

        public StringHexadecimal(StringNotNullOrWhitespace Value)
        {
            // The string is upper-cased before it is wrapped again, so ToString, equality and the
            // string conversion all see A to F whatever case was given; for example, "1a3f" is
            // kept as "1A3F".
            _value = Value.ToString().ToUpperInvariant();
            // HexNumber accepts only hex digits plus surrounding whitespace, with no sign and no
            // 0x prefix, so "0x1F" throws FormatException. A value needing more than 16 digits
            // throws OverflowException, and a 16-digit value with the top bit set comes out
            // negative: "FFFFFFFFFFFFFFFF" parses to -1.
            _numericValue = long.Parse(Value, System.Globalization.NumberStyles.HexNumber);
        }

        protected StringNotNullOrWhitespace Value => _value;
        protected long NumericValue => _numericValue;

        /// <summary>
        /// Returns the stored upper-cased text in place of the member listing that records
        /// generate.
        /// </summary>
        public override string ToString() => Value;

        /// <summary>
        /// Gives the same parsed long as the implicit long conversion.
        /// </summary>
        public long ToNumeric => NumericValue;

        /// <summary>
        /// Hands back the normalised text, not the exact text passed to the constructor.
        /// </summary>
        public void Deconstruct(out StringNotNullOrWhitespace Value)
        {
            Value = this.Value;
        }

        /// <summary>
        /// Because this conversion is implicit, assigning a string that is null, blank, not hex or
        /// too long throws ArgumentNullException, FormatException or OverflowException at the
        /// assignment itself.
        /// </summary>
        public static implicit operator StringHexadecimal(string value)
        {
            return new StringHexadecimal((StringNotNullOrWhitespace)value);
        }

        public static implicit operator string(StringHexadecimal value) => value.Value;

        #region Signed and Unsigned Numerics

        /// <summary>
        /// Negative inputs are formatted in two's complement at their own width, so (sbyte)-1
        /// becomes "FF", which the constructor reads as 255, not -1; short and int behave the same
        /// at 16 and 32 bits.
        /// </summary>
        public static implicit operator StringHexadecimal(sbyte sbyteValue) =>
            (StringHexadecimal)sbyteValue.ToString("X");

        /// <summary>
        /// Convert.ToSByte is checked: a stored value outside -128..127 throws OverflowException,
        /// so the "FF" made from (sbyte)-1 cannot be turned back into an sbyte.
        /// </summary>
        public static implicit operator sbyte(StringHexadecimal hex) =>
            Convert.ToSByte(hex.NumericValue);

        public static implicit operator StringHexadecimal(byte byteValue) =>
            (StringHexadecimal)byteValue.ToString("X");

        /// <summary>
        /// Checked like the other narrowing operators, so "100" (256) throws OverflowException.
        /// </summary>
        public static implicit operator byte(StringHexadecimal hex) =>
            Convert.ToByte(hex.NumericValue);

        public static implicit operator StringHexadecimal(short shortValue) =>
            (StringHexadecimal)shortValue.ToString("X");

        public static implicit operator short(StringHexadecimal hex) =>
            Convert.ToInt16(hex.NumericValue);

        public static implicit operator StringHexadecimal(ushort ushortValue) =>
            (StringHexadecimal)ushortValue.ToString("X");

        public static implicit operator ushort(StringHexadecimal hex) =>
            Convert.ToUInt16(hex.NumericValue);

        public static implicit operator StringHexadecimal(int intValue) =>
            (StringHexadecimal)intValue.ToString("X");

        /// <summary>
        /// Convert.ToInt32 accepts only -2147483648..2147483647, so text made from a negative int,
        /// such as "FFFFFFFF" (4294967295) from -1, throws OverflowException here.
        /// </summary>
        public static implicit operator int(StringHexadecimal hex) =>
            Convert.ToInt32(hex.NumericValue);

        public static implicit operator StringHexadecimal(uint uintValue) =>
            (StringHexadecimal)uintValue.ToString("X");

        public static implicit operator uint(StringHexadecimal hex) =>
            Convert.ToUInt32(hex.NumericValue);

        /// <summary>
        /// A long is formatted at the full 64-bit width, so negative values come back unchanged: -1
        /// becomes "FFFFFFFFFFFFFFFF", which parses back to -1.
        /// </summary>
        public static implicit operator StringHexadecimal(long longValue) =>
            (StringHexadecimal)longValue.ToString("X");

        public static implicit operator long(StringHexadecimal hex) =>
            hex.NumericValue;

        public static implicit operator StringHexadecimal(ulong ulongValue) =>
            (StringHexadecimal)ulongValue.ToString("X");

        /// <summary>
        /// In the default unchecked context this cast keeps the bits instead of range-checking, so
        /// a stored -1 becomes 18446744073709551615, and ulong.MaxValue survives the trip through
        /// "FFFFFFFFFFFFFFFF".
        /// </summary>
        public static implicit operator ulong(StringHexadecimal hex) =>
            (ulong)hex.NumericValue;

        #endregion Signed and Unsigned Numerics
    }

    /// <summary>
    /// Every operator here first builds a StringHexadecimal through that record's own conversions
    /// and then wraps it, so the upper-casing, parsing and overflow rules above all apply before
    /// the StringHexadecimalN base constructor receives the value together with 1.
    /// </summary>
    public record StringHexadecimal1 : StringHexadecimalN
    {
        public StringHexadecimal1(StringHexadecimal Value) : base(Value, 1) { }

        public void Deconstruct(out StringHexadecimal Value)
        {
            Value = this.Value;
        }

        /// <summary>
        /// Invalid text throws inside the StringHexadecimal conversion, before the base constructor
        /// runs.
        /// </summary>
        public static implicit operator StringHexadecimal1(string value) =>
            new StringHexadecimal1((StringHexadecimal)value);

        public static implicit operator string(StringHexadecimal1 value) => value.Value;

        #region Signed and Unsigned Numerics

        public static implicit operator StringHexadecimal1(sbyte sbyteValue) =>
            new StringHexadecimal1((StringHexadecimal)sbyteValue);

        public static implicit operator sbyte(StringHexadecimal1 hex) =>
            (sbyte)hex.Value;

        public static implicit operator StringHexadecimal1(byte byteValue) =>
            new StringHexadecimal1((StringHexadecimal)byteValue);

        public static implicit operator byte(StringHexadecimal1 hex) =>
            (byte)hex.Value;

        public static implicit operator StringHexadecimal1(short shortValue) =>
            new StringHexadecimal1((StringHexadecimal)shortValue);

        public static implicit operator short(StringHexadecimal1 hex) =>
            (short)hex.Value;

        public static implicit operator StringHexadecimal1(ushort ushortValue) =>
            new StringHexadecimal1((StringHexadecimal)ushortValue);

        public static implicit operator ushort(StringHexadecimal1 hex) =>
            (ushort)hex.Value;

        public static implicit operator StringHexadecimal1(int intValue) =>
            new StringHexadecimal1((StringHexadecimal)intValue);

        public static implicit operator int(StringHexadecimal1 hex) =>
            (int)hex.Value;

        public static implicit operator StringHexadecimal1(uint uintValue) =>
            new StringHexadecimal1((StringHexadecimal)uintValue);

        public static implicit operator uint(StringHexadecimal1 hex) =>
            (uint)hex.Value;

        public static implicit operator StringHexadecimal1(long longValue) =>
            new StringHexadecimal1((StringHexadecimal)longValue);

        public static implicit operator long(StringHexadecimal1 hex) =>
            (long)hex.Value;

        public static implicit operator StringHexadecimal1(ulong ulongValue) =>
            new StringHexadecimal1((StringHexadecimal)ulongValue);

        public static implicit operator ulong(StringHexadecimal1 hex) =>
            (ulong)hex.Value;

        #endregion Signed and Unsigned Numerics
    }

    /// <summary>
    /// Same shape as StringHexadecimal1, but passes 2 to the base constructor.
    /// </summary>
    public record StringHexadecimal2 : StringHexadecimalN
    {
        public StringHexadecimal2(StringHexadecimal Value) : base(Value, 2) { }

        public void Deconstruct(out StringHexadecimal Value)
        {
            Value = this.Value;
        }

        public static implicit operator StringHexadecimal2(string value) =>
            new StringHexadecimal2((StringHexadecimal)value);

        public static implicit operator string(StringHexadecimal2 value) => value.Value;

        #region Signed and Unsigned Numerics

        public static implicit operator StringHexadecimal2(sbyte sbyteValue) =>
            new StringHexadecimal2((StringHexadecimal)sbyteValue);

        public static implicit operator sbyte(StringHexadecimal2 hex) =>
            (sbyte)hex.Value;

        public static implicit operator StringHexadecimal2(byte byteValue) =>
            new StringHexadecimal2((StringHexadecimal)byteValue);

        public static implicit operator byte(StringHexadecimal2 hex) =>
            (byte)hex.Value;

        public static implicit operator StringHexadecimal2(short shortValue) =>
            new StringHexadecimal2((StringHexadecimal)shortValue);

        public static implicit operator short(StringHexadecimal2 hex) =>
            (short)hex.Value;

        public static implicit operator StringHexadecimal2(ushort ushortValue) =>
            new StringHexadecimal2((StringHexadecimal)ushortValue);

        public static implicit operator ushort(StringHexadecimal2 hex) =>
            (ushort)hex.Value;

        public static implicit operator StringHexadecimal2(int intValue) =>
            new StringHexadecimal2((StringHexadecimal)intValue);

        public static implicit operator int(StringHexadecimal2 hex) =>
            (int)hex.Value;

        public static implicit operator StringHexadecimal2(uint uintValue) =>
            new StringHexadecimal2((StringHexadecimal)uintValue);

        public static implicit operator uint(StringHexadecimal2 hex) =>
            (uint)hex.Value;

        public static implicit operator StringHexadecimal2(long longValue) =>
            new StringHexadecimal2((StringHexadecimal)longValue);

        public static implicit operator long(StringHexadecimal2 hex) =>
            (long)hex.Value;

        public static implicit operator StringHexadecimal2(ulong ulongValue) =>
            new StringHexadecimal2((StringHexadecimal)ulongValue);

        public static implicit operator ulong(StringHexadecimal2 hex) =>
            (ulong)hex.Value;

        #endregion Signed and Unsigned Numerics
    }

    /// <summary>
    /// Same shape as StringHexadecimal1, but passes 16 to the base constructor.
    /// </summary>
    public record StringHexadecimal16 : StringHexadecimalN
    {
        public StringHexadecimal16(StringHexadecimal Value) : base(Value, 16) { }

        public void Deconstruct(out StringHexadecimal Value)
        {
            Value = this.Value;
        }

        public static implicit operator StringHexadecimal16(string value) =>
            new StringHexadecimal16((StringHexadecimal)value);

        public static implicit operator string(StringHexadecimal16 value) => value.Value;

        #region Signed and Unsigned Numerics

        public static implicit operator StringHexadecimal16(sbyte sbyteValue) =>
            new StringHexadecimal16((StringHexadecimal)sbyteValue);

        public static implicit operator sbyte(StringHexadecimal16 hex) =>
            (sbyte)hex.Value;

        public static implicit operator StringHexadecimal16(byte byteValue) =>
            new StringHexadecimal16((StringHexadecimal)byteValue);

        public static implicit operator byte(StringHexadecimal16 hex) =>
            (byte)hex.Value;

        public static implicit operator StringHexadecimal16(short shortValue) =>
            new StringHexadecimal16((StringHexadecimal)shortValue);

        public static implicit operator short(StringHexadecimal16 hex) =>
            (short)hex.Value;

        public static implicit operator StringHexadecimal16(ushort ushortValue) =>
            new StringHexadecimal16((StringHexadecimal)ushortValue);

        public static implicit operator ushort(StringHexadecimal16 hex) =>
            (ushort)hex.Value;

        public static implicit operator StringHexadecimal16(int intValue) =>
            new StringHexadecimal16((StringHexadecimal)intValue);

        public static implicit operator int(StringHexadecimal16 hex) =>
            (int)hex.Value;

        public static implicit operator StringHexadecimal16(uint uintValue) =>
            new StringHexadecimal16((StringHexadecimal)uintValue);

        public static implicit operator uint(StringHexadecimal16 hex) =>
            (uint)hex.Value;

        public static implicit operator StringHexadecimal16(long longValue) =>
            new StringHexadecimal16((StringHexadecimal)longValue);

        public static implicit operator long(StringHexadecimal16 hex) =>
            (long)hex.Value;

        public static implicit operator StringHexadecimal16(ulong ulongValue) =>
            new StringHexadecimal16((StringHexadecimal)ulongValue);

        public static implicit operator ulong(StringHexadecimal16 hex) =>
            (ulong)hex.Value;

        #endregion Signed and Unsigned Numerics
    }
}
