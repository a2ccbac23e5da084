/*
 * Wrapper records that reject unsuitable strings when they are built and convert implicitly to and
 * from string, so a plain string can be passed wherever a wrapper is expected and the check runs
 * at that point. StringValidated<T> instead receives its check as a function whose return value
 * becomes the stored text.
 */
using Dapper;
using System;

namespace Galvinia.TraceNetCloud.Core.UtilityTypes.String
{
    public record StringNotNull(string Value)
    {
        /// <summary>
        /// Throws in the field initializer, so no instance can hold null; the exception carries no
        /// parameter name.
        /// </summary>
        private readonly string _value = Value ?? throw new ArgumentNullException();

        private string Value => _value;

        public static implicit operator StringNotNull(string value)
        {
            return new StringNotNull(value);
        }

        public static implicit operator string(StringNotNull value) => value.Value;
    }

    public record StringNotNullOrEmpty(string Value)
    {
        /// <summary>
        /// Empty text also throws ArgumentNullException rather than ArgumentException.
        /// </summary>
        private readonly string _value = string.IsNullOrEmpty(Value) ?
            throw new ArgumentNullException() : Value;

        private string Value => _value;

        public static implicit operator StringNotNullOrEmpty(string value)
        {
            return new StringNotNullOrEmpty(value);
        }

        public static implicit operator string(StringNotNullOrEmpty value) => value.Value;
    }

    public record StringNotNullOrWhitespace(string Value)
    {
        /// <summary>
        /// IsNullOrWhiteSpace already covers null and empty, so "" and "  " both throw
        /// ArgumentNullException, just as null does.
        /// </summary>
        private readonly string _value = string.IsNullOrEmpty(Value) || string.IsNullOrWhiteSpace(Value) ?
            throw new ArgumentNullException() : Value;

        private string Value => _value;

        public sealed override string ToString() => Value;

        public static implicit operator StringNotNullOrWhitespace(string value)
        {
            return new StringNotNullOrWhitespace(value);
        }

        public static implicit operator string(StringNotNullOrWhitespace value) => value.Value;
    }

    /// <summary>
    /// The constraint requires T to be the deriving record itself.
    /// </summary>
    public abstract record StringValidated<T> where T : StringValidated<T>
    {
        public Func<string, string> Validator { get; init; }

        private readonly string _value;

        protected StringValidated(string Value, Func<string, string> Validator)
        {
            this.Validator = Validator;

            // The validator is stored before it runs, and its return value is kept instead of the
            // input, so it can normalise as well as reject; a null validator throws
            // NullReferenceException here.
            _value = Validator(Value);
        }

        protected string Value => _value;

        public sealed override string ToString() => Value;

        public void Deconstruct(out string Value, out Func<string, string> Validator)
        {
            Value = this.Value;
            Validator = this.Validator;
        }
    }
}
