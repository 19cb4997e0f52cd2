/*
 * Closed string-keyed subclasses of SerializableDictionary, plus an abstract dependency whose
 * dependency is a list that can be indexed directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class SerializableStringDictionary : SerializableDictionary<string, string>
{

}

[Serializable]
public class SerializableStringIntDictionary : SerializableDictionary<string, int>
{

}

[Serializable]
public class SerializableStringFloatDictionary : SerializableDictionary<string, float>
{

}

[Serializable]
public class SerializableStringVector2Dictionary : SerializableDictionary<string, Vector2>
{

}



[Serializable]
public abstract class ObjectDependcyList<TOwner, TDependency> : ObjectDependency<TOwner, List<TDependency>>
{
    /// <summary>
    /// Count and the indexer read the dependency list directly, so they throw
    /// NullReferenceException when no list was set.
    /// </summary>
    public int Count => dependency.Count;

    public TDependency this[int index]
    {
        get => dependency[index];
        set { dependency[index] = value; }
    }
}
