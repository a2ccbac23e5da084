/*
 * Holds a hexadecimal string capped at eight characters and converts implicitly to and from string
 * and each built-in integer type. Incoming values are turned into StringHexadecimal first. The
 * StringHexadecimalN constructor then throws ArgumentException when the text exceeds eight
 * characters, so an implicit conversion here can fail at run time.
 */
using System;
using Galvinia.TraceNetCloud.Core.UtilityTypes.String;

namespace Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal
{
    public record StringHexadecimal8 : StringHexadecimalN
    {
        public StringHexadecimal8(StringHexadecimal Value) : base(Value, 8) { }

        /// <summary>
        /// A string is wrapped in StringNotNullOrWhitespace and then StringHexadecimal before the
        /// eight-character check runs.
        /// </summary>
        public static implicit operator StringHexadecimal8(string value) => new StringHexadecimal8(new StringHexadecimal((StringNotNullOrWhitespace)value));
        /// <summary>
        /// Returns the unpadded stored value, unlike ToString, which pads with leading zeros to
        /// eight characters: a stored 1F gives 1F here and 0000001F from ToString.
        /// </summary>
        public static implicit operator string(StringHexadecimal8 value) => (string)value.Value;

        public static implicit operator StringHexadecimal8(sbyte sbyteValue) => new((StringHexadecimal)sbyteValue);
        public static implicit operator sbyte(StringHexadecimal8 hex) => (sbyte)hex.Value;

        public static implicit operator StringHexadecimal8(byte byteValue) => new((StringHexadecimal)byteValue);
        public static implicit operator byte(StringHexadecimal8 hex) => (byte)hex.Value;

        public static implicit operator StringHexadecimal8(short shortValue) => new((StringHexadecimal)shortValue);
        public static implicit operator short(StringHexadecimal8 hex) => (short)hex.Value;

        public static implicit operator StringHexadecimal8(ushort ushortValue) => new((StringHexadecimal)ushortValue);
        public static implicit operator ushort(StringHexadecimal8 hex) => (ushort)hex.Value;

        public static implicit operator StringHexadecimal8(int intValue) => new((StringHexadecimal)intValue);
        public static implicit operator int(StringHexadecimal8 hex) => (int)hex.Value;


        public static implicit operator StringHexadecimal8(uint uintValue) => new((StringHexadecimal)uintValue);
        public static implicit operator uint(StringHexadecimal8 hex) => (uint)hex.Value;

        public static implicit operator StringHexadecimal8(long longValue) => new((StringHexadecimal)longValue);
        public static implicit operator long(StringHexadecimal8 hex) => (long)hex.Value;

        /// <summary>
        /// A ulong is accepted only if the text StringHexadecimal makes from it is at most eight
        /// characters long.
        /// </summary>
        public static implicit operator StringHexadecimal8(ulong ulongValue) => new((StringHexadecimal)ulongValue);
        public static implicit operator ulong(StringHexadecimal8 hex) => (ulong)hex.Value;

        /// <summary>
        /// Lets a record pattern pull out only the stored hex, beside the base's value-and-length
        /// form.
        /// </summary>
        public void Deconstruct(out StringHexadecimal Value) => Value = this.Value;
    }
}
