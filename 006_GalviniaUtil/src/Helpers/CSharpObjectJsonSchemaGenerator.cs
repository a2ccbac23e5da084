using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Schema.Generation;

namespace Galvinia.Util.Helpers;
public class CSharpObjectJsonSchemaGenerator
{
    public static JSchema GenerateSchema(Type type)
    {
        var generator = new JSchemaGenerator();
        return generator.Generate(type);
    }

    /// <summary>
    /// Returns null or an empty list when the JSON is valid. Input that is not a JSON object throws
    /// from JObject.Parse.
    /// </summary>
    public static IList<ValidationError>? ValidateSchema(Type type, string json)
    {
        // A new schema is generated on each call, so schemas are not cached.
        JObject.Parse(json).IsValid(GenerateSchema(type), out IList<ValidationError>? errors);
        return errors;
    }
}
