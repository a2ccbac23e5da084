/*
 * Device address for an RTD that carries a StringHexadecimal16 value and a settable index.
 * Equality and hashing use only the value. Implicit conversions let plain strings be used as
 * addresses and addresses be used as strings.
 */
using System;
using Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models
{
    public record RtdAddress : DeviceAddress
    {
        private readonly StringHexadecimal16 _value;
        private int _index;

        /// <summary>
        /// The value is passed to the base DeviceAddress and, after a null check that throws
        /// ArgumentNullException, is stored in the field that the hiding Value property returns.
        /// </summary>
        public RtdAddress(StringHexadecimal16 Value, int Index) : base(Value) =>
            (_value, _index) = (ValidateHexValue(Value), Index);

        public new StringHexadecimal16 Value { get => _value; }
        /// <summary>
        /// Index can change after construction, and because equality ignores it, changing it does
        /// not affect lookups in hashed collections.
        /// </summary>
        public int Index { get => _index; set => _index = value; }

        private static StringHexadecimal16 ValidateHexValue(StringHexadecimal16 hexValue)
        {
            return hexValue ?? throw new ArgumentNullException(nameof(hexValue));
        }

        public static implicit operator RtdAddress(string value)
        {
            // An address created from a string always starts at Index 0.
            return new RtdAddress(new StringHexadecimal16((StringHexadecimal)value), 0);
        }

        public static implicit operator string(RtdAddress value)
        {
            return (string)value.Value;
        }

        /// <summary>
        /// Replaces the record's generated equality, which would also compare Index and base
        /// members; here two addresses with the same Value are equal whatever their Index.
        /// </summary>
        public virtual bool Equals(RtdAddress other)
        {
            return Value.Equals(other?.Value);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Value);
        }
    }
}
