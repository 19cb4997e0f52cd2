// Stand-in for Odin Inspector and Serializer (a Unity add-on that no registry serves), not the real
// one: only the types that src/ uses. Nothing here draws or serializes.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public interface ISearchFilterable
    {
        bool IsMatch(string searchString);
    }

    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }

    public enum DataFormat
    {
        Binary,
        JSON,
        Nodes
    }

    public interface IOverridesSerializationFormat
    {
        DataFormat GetFormatToSerializeAs(bool isPlayer);
    }
}
