/*
 * Dictionary of error logs keyed by string. Add merges another dictionary, appending into an
 * existing key's log and inserting the other's entry under new keys.
 */
using System;
using Magic.Helpers;

[Serializable]
public class
    ErrorData : SerializedDictionary<string, ErrorDataLog>
{
    public void Add(SerializedDictionary<string, ErrorDataLog> other)
    {
        foreach (var key in other.Keys)
        {
            if (ContainsKey(key))
            {
                this[key].Add(other[key]);
            }
            else
            {
                Add(key, other[key]);
            }
        }
    }
}
