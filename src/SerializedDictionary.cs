/*
 * Dictionary that survives Unity serialization by copying its entries into two parallel lists
 * before serializing and rebuilding itself from them afterwards. OnBeforeSerialize fills the lists
 * from the current entries. OnAfterDeserialize clears the dictionary, reloads it from the lists,
 * then empties them. Subclasses can override FixContent to repair lists of unequal length and
 * SortSerializedData to reorder them before the reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[Serializable]
public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    /// <summary>
    /// Keys cache for serialization.
    /// Cleared after deserialization.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private List<TKey> serializedKeys = new List<TKey>();

    /// <summary>
    /// Values cache for serialization.
    /// Cleared after deserialization.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private List<TValue> serializedValues = new List<TValue>();

    public virtual void OnBeforeSerialize()
    {
        serializedKeys.Clear();
        serializedValues.Clear();

        foreach (KeyValuePair<TKey, TValue> kvp in this)
        {
            serializedKeys.Add(kvp.Key);
            serializedValues.Add(kvp.Value);
        }
    }

    public virtual void OnAfterDeserialize()
    {
        Clear();
        
        // When the counts differ, FixContent gets one chance to repair them; if they still differ,
        // the dictionary stays empty and the lists are left as they are.
        if (serializedKeys.Count != serializedValues.Count)
        {
            Debug.LogWarning(string.Format("SerializedDictionary - Keys and Values count missmatch ({0} / {1})", serializedKeys.Count, serializedValues.Count));
            FixContent();
            
            if (serializedKeys.Count != serializedValues.Count)
            {
                Debug.LogError(string.Format("SerializedDictionary - Keys and Values count missmatch ({0} / {1})", serializedKeys.Count, serializedValues.Count));
                return;
            }
        }
        
        SortSerializedData();

        // For duplicate keys the first value wins: keys [a, a] with values [1, 2] load as a=1.
        for (int i = 0; i < serializedKeys.Count && i < serializedValues.Count; i++)
        {
            if (!ContainsKey(serializedKeys[i]))
            {
                Add(serializedKeys[i], serializedValues[i]);
            }
        }

        // The lists are emptied after loading; OnBeforeSerialize refills them from the dictionary.
        serializedKeys.Clear();
        serializedValues.Clear();
    }

    protected virtual void SortSerializedData() { }
    public virtual void FixContent() { }

    public void Set( Dictionary<TKey, TValue> source )
    {
        // Existing entries are dropped first, so the result holds exactly the pairs from source.
        Clear();

        foreach (KeyValuePair<TKey,TValue> item in source)
        {
            Add(item.Key, item.Value);
        }
    }
}
