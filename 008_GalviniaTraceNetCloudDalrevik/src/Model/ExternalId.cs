/*
 * A hexadecimal string record whose base is given the fixed length 16.
 */
using Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal;

namespace Galvinia.TraceNetCloud.Dalrevik.Model;

public record ExternalId : StringHexadecimalN
{
    // Constructor with Exact match
    public ExternalId(StringHexadecimal Value) : base(Value, 16) { }
}
