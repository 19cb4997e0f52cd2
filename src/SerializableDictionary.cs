/*
 * Key-value store kept as two parallel lists so Unity can serialize it: the key at an index in
 * keys pairs with the value at the same index in values. Every lookup is a linear IndexOf over
 * keys. Each method that changes the lists changes both at the same index to keep them aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<Tkey, Tvalue>
{

    [SerializeField]
    [HideInInspector]
    public List<Tkey> keys = new List<Tkey>();
    [SerializeField]
    [HideInInspector]
    public List<Tvalue> values = new List<Tvalue>();

    public bool Remove(Tkey key)
    {
        var index = keys.IndexOf(key);

        if (index >= 0)
        {
            keys.RemoveAt(index);
            values.RemoveAt(index);
        }

        return index >= 0;
    }

    public bool TryGetValue(Tkey key, out Tvalue value)
    {
        var index = keys.IndexOf(key);

        if (index >= 0)
        {
            value = values[index];
        }
        else
        {
            value = default;
        }

        return index >= 0;
    }

    public bool ContainsKey(Tkey key)
    {
        return keys.IndexOf(key) >= 0;
    }

    public int Count()
    {
        // Min keeps the count safe when the lists differ in length, which can happen because both
        // lists are public and can be edited directly.
        return Mathf.Min(keys.Count, values.Count);
    }

    public void Clear()
    {
        keys.Clear();
        values.Clear();
    }

    [SerializeField]
    public IEnumerable<Tkey> Keys { get { return keys; } }

    [SerializeField]
    public IEnumerable<Tvalue> Values { get { return values; } }

    public Tvalue this[Tkey key]
    {
        get
        {
            // Only the indexer throws on a null key; TryGetValue, Remove and ContainsKey simply
            // search for null.
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            var index = keys.IndexOf(key);

            if (index >= 0)
            {
                return values[index];
            }

            throw new KeyNotFoundException();
        }

        set
        {
            if (key == null)
            {
                throw new ArgumentNullException();
            }

            var index = keys.IndexOf(key);

            // A new key is appended to the end of both lists, and an existing key keeps its index.
            if (index < 0)
            {
                keys.Add(key);
                values.Add(value);
            }
            else
            {
                values[index] = value;
            }
        }
    }
}
