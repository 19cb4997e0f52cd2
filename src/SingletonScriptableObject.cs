/*
 * ScriptableObject bases that expose one asset per type. Instance loads the asset lazily from a
 * Resources folder by the type's short name, and Awake on any instance overwrites the cached
 * reference. The serialized variant also reports DataFormat.Binary to Odin unless a subclass
 * overrides GetSerializationFormat.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

/// <summary>
/// ScriptableObject singleton, (auto load)
/// Ex :  public class YourClass : SingleTonScriptableObject<YourClass>{}
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Splitting on dots drops the namespace, so for Game.Config the asset loaded is
                // "Config". If the asset is missing or of another type, instance stays null and
                // the next call tries again.
                string[] classNameArray = typeof(T).ToString().Split('.');
                instance = Resources.Load(classNameArray[classNameArray.Length - 1]) as T;
            }
            return instance;
        }
    }

    /// <summary>
    /// Returns the cached reference without loading anything.
    /// </summary>
    public static T InstanceNoGet
    {
        get { return instance; }
    }
    public virtual void Awake()
    {
        instance = this as T;
    }
}

/// <summary>
/// SerializedScriptableObject singleton, (auto load)
/// Ex :  public class YourClass : SingletonSerializedScriptableObject<YourClass>{}
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class SingletonSerializedScriptableObject<T> : SerializedScriptableObject, IOverridesSerializationFormat where T : SerializedScriptableObject
{
    private static T instance;
    public static T Instance
    { 
        get
        {
            if (instance == null)
            {
                string[] classNameArray = typeof(T).ToString().Split('.');
                instance = Resources.Load(classNameArray[classNameArray.Length - 1]) as T;
            }
            return instance;
        }
    }
    public virtual void Awake()
    {
        instance = this as T;
    }
    public virtual DataFormat GetSerializationFormat(bool isPlayer)
    {
        return DataFormat.Binary;
    }
    /// <summary>
    /// The interface method defers to the virtual one, so a subclass changes the format in one
    /// place.
    /// </summary>
    public DataFormat GetFormatToSerializeAs(bool isPlayer)
    {
        return GetSerializationFormat(isPlayer);
    }
}
