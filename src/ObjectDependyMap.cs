using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;

/// <summary>
/// Allow creating a Dictionary
/// </summary>
/// <typeparam name="TOwner">Owner type</typeparam>
/// <typeparam name="TDependency">Dependency type</typeparam>
[Serializable]
public class ObjectDependency<TOwner, TDependency>
{
    [OdinSerialize]
    [HideInInspector]
    protected TOwner owner;
    [OdinSerialize]
    [HideInInspector]
    protected TDependency dependency;

    /// <summary>
    /// The other object
    /// </summary>
    public TOwner Owner => owner;
    public TDependency Dependency => dependency;

    public ObjectDependency() { }

    public ObjectDependency(TOwner owner) { this.owner = owner; }
    public ObjectDependency(TOwner owner, TDependency dependency)
    {
        this.owner = owner; this.dependency = dependency;
    }

}

/// <summary>
/// A dictionary that is stored as a list of owner/dependency pairs.
/// </summary>
[Serializable]
public abstract class ObjectDependyMap<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [OdinSerialize]
    [HideInInspector]
    protected List<ObjectDependency<TKey, TValue>> serializedEntries = new List<ObjectDependency<TKey, TValue>>();

    /// <summary>
    /// The map is emptied first, then Deserialize copies the stored pairs back in.
    /// </summary>
    public void OnAfterDeserialize()
    {
        Clear();
        Deserialize();
    }

    /// <summary>
    /// The pair list is emptied first, then Serialize copies the current entries into it.
    /// </summary>
    public void OnBeforeSerialize()
    {
        serializedEntries.Clear();
        Serialize();
    }

    protected virtual void Serialize()
    {
        foreach (var pair in this)
        {
            serializedEntries.Add(new ObjectDependency<TKey, TValue>(pair.Key, pair.Value));
        }
    }

    protected virtual void Deserialize()
    {
        for (int i = 0; i < serializedEntries.Count; i++)
        {
            // The indexer lets a later duplicate key overwrite an earlier one instead of throwing.
            this[serializedEntries[i].Owner] = serializedEntries[i].Dependency;
        }
    }
}
