/*
 * Builds a JSON schema from a .NET type with NJsonSchema and validates JSON text against it.
 * Undeclared properties are allowed, so only declared members are checked.
 */
using Newtonsoft.Json.Linq;
using NJsonSchema;
using NJsonSchema.Generation;
using NJsonSchema.NewtonsoftJson.Generation;
using NJsonSchema.Validation;

namespace Galvinia.Util.Helpers;
public class CSharpObjectJsonSchemaGenerator
{
    public static JsonSchema GenerateSchema(Type type)
    {
        var generator = new JsonSchemaGenerator(new NewtonsoftJsonSchemaGeneratorSettings { AlwaysAllowAdditionalObjectProperties = true });
        return generator.Generate(type);
    }

    public static IList<ValidationError>? ValidateSchema(Type type, string json)
    {
        // JObject.Parse throws on malformed JSON or a non-object root such as an array. Valid
        // input yields an empty list.
        IList<ValidationError>? errors = GenerateSchema(type).Validate(JObject.Parse(json)).ToList();
        return errors;
    }
}
