/*
 * Deep-copies an object by a Newtonsoft.Json round trip, returning default for null; only members
 * the serializer handles survive.
 */
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class CloneHelper
    {
        public static T? Clone<T>(this T source)
        {
            if (source == null) return default;

            // Replace swaps out collections a constructor pre-fills instead of appending to them.
            var deserializeSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace};
            // References looping back are skipped, so they return null.
            var settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, settings), deserializeSettings);
        }
    }
}
