// Stand-in for the Unity engine, not the real one: JsonUtility, handed on to Newtonsoft.Json with a
// contract that follows Unity's serialization rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// No null handling is set, so null fields are written as JSON null. Unity writes a null
        /// string as an empty string and a null serializable object as a default-built one.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        /// <summary>
        /// Public fields and [SerializeField] non-public fields of serializable types, lists and arrays
        /// of them; no properties, no dictionaries, no references to engine objects. The
        /// ISerializationCallbackReceiver calls wrap writing and reading.
        /// </summary>
        class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray || IsList(type))
                    return base.CreateContract(type);
                var contract = CreateObjectContract(type);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    members.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && IsSerializable(f.FieldType)));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

            static bool IsSerializable(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
                // An array or list whose elements are themselves arrays or lists passes this
                // check, so nested collections are written here. Unity's serializer skips them.
                if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
                if (IsList(type)) return IsSerializable(type.GetGenericArguments()[0]);
                if (typeof(Object).IsAssignableFrom(type) || type.Assembly == typeof(object).Assembly) return false;
                return type.IsDefined(typeof(SerializableAttribute), false);
            }
        }
    }
}
