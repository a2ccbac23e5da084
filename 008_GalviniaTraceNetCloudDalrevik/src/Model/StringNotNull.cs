/*
 * Wraps a string and rejects null with ArgumentNullException. It converts implicitly in both
 * directions, so assigning a null string to this type throws at the conversion.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Model
{
    public class StringNotNull
    {
        private readonly string _value;
        public StringNotNull(string value)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public override string ToString()
        {
            return _value;
        }

        public static implicit operator StringNotNull(string value)
        {
            return new(value);
        }

        public static implicit operator string(StringNotNull value)
        {
            return value._value;
        }
    }
}
