/*
 * Turns JSON text into objects and back through Newtonsoft.Json, with one settings object shared
 * by both methods. Its contract resolver swaps a member's default JSON name for the name given by
 * this namespace's JsonPropertyAttribute, so a renamed member is written and read under that same
 * name.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SelvoNor.Utilities.IO.JSON
{
    /// <summary>
    /// JSON text to and from objects, done by Newtonsoft.Json. Members marked with
    /// <see cref="JsonPropertyAttribute"/> take the name it gives.
    /// </summary>
    public static class JsonConvert
    {
        /// <summary>
        /// Built once and used by both methods, so the same resolver, and the contracts it caches,
        /// serve every call.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new AttributeContractResolver()
        };

        public static string SerializeObject(object o)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(o, settings);
        }

        public static T DeserializeObject<T>(string s)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(s, settings);
        }

        private class AttributeContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                JsonPropertyAttribute attribute = member.GetCustomAttribute<JsonPropertyAttribute>(true);
                // A member without the attribute, or with a null name, keeps the name the default
                // resolver gave; for example [JsonProperty("id")] on a UserId property makes it
                // "id".
                if (attribute != null && attribute.PropertyName != null)
                {
                    property.PropertyName = attribute.PropertyName;
                }
                return property;
            }
        }
    }
}
