/*
 * A base record that caps a hex string at a fixed length and zero-pads it on output. The
 * constructor checks the length before storing anything, and because ToString is sealed, every
 * subclass prints padded text.
 */
#nullable disable
using System;

namespace Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal
{
    public abstract record StringHexadecimalN : StringHexadecimal
    {
        private readonly StringHexadecimal _value;
        private readonly byte _maxLength;

        protected StringHexadecimalN(StringHexadecimal Value, byte MaxLength) : base(Value)
        {
            if (!IsValid(Value, MaxLength))
            {
                throw new ArgumentException($"The given value ({Value}) must not exceed {MaxLength} characters in length");
            }

            _value = Value;
            _maxLength = MaxLength;
        }

        protected StringHexadecimal Value => _value;
        protected byte MaxLength => _maxLength;

        public void Deconstruct(out StringHexadecimal Value, out byte MaxLength)
        {
            Value = this.Value;
            MaxLength = this.MaxLength;
        }

        /// <summary>
        /// Measures the length of the value's ToString, so with a cap of 4, 1A2 passes and prints
        /// as 01A2, while 1A2B3 throws in the constructor.
        /// </summary>
        private static bool IsValid(StringHexadecimal val, byte maxLength)
            => val.ToString().Length <= maxLength;

        public sealed override string ToString() => _value.ToString().PadLeft(_maxLength, '0');
    }
}
