/*
 * Maps flags to data values. Given a list of active flags, it picks the data of the
 * highest-priority flag that has a mapping, or the default when none match. The abstract base
 * holds the flag/data pairs and the selection logic. FlagToDataList stores Unity object references
 * directly. FlagToDataListSimpleClass stores ICloneable plain classes and hands out clones of its
 * default and current data. RefreshCurrentDataFromFlags updates CurrentData and CurrentFlag and
 * reports whether the data changed.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Magic.Helpers;
using UnityEngine;

#region data-value-pair
[System.Serializable]
public class FlagDataCouple<T>
{
    public Flag flag;
    public T data;
}
#endregion
#region Used for single value data (such as floats or variables)
[System.Serializable]
public abstract class GenericFlagToDataList<T, U> where T : class where U : FlagDataCouple<T>
{
    [HideInInspector]
    public U[] flagToDataCouples = new U[0];

    [HideInInspector]
    public abstract T DefaultData
    {
        get;
    }

    [HideInInspector]
    public abstract T CurrentData
    {
        get;set;
    }

    [HideInInspector]
    public abstract Flag CurrentFlag
    {
        get;set;
    }
    
    public void DefaultDataChanged()
    {
        CurrentData = DefaultData;
    }
    public void CheckNullCurrentData()
    {
        if (CurrentData == null)
            CurrentData = DefaultData;
    }
    /// <summary>
    /// Changes are detected by reference comparison, because T is constrained only to class.
    /// </summary>
    public bool RefreshCurrentDataFromFlags(List<Flag> flags)
    {
        bool dataChanged = false;
        T newData = GetBestFlagToActivate(flags, true);

        if (newData != null)
        {
            dataChanged = (CurrentData != newData);
            CurrentData = newData;
        }
        else
        {
            dataChanged = (CurrentData != DefaultData);

            if (dataChanged)
            {
                CurrentData = DefaultData;
                // After falling back, CurrentFlag is the flag whose pair holds the default value,
                // or null if no pair does.
                CurrentFlag = GetFlagDependingData(DefaultData);
            }
        }

        return dataChanged;
    }

    /// <summary>
    /// CurrentFlag is set on a successful match only when cacheBestFlag is true, so
    /// GetDataDependingOnFlags leaves it unchanged.
    /// </summary>
    T GetBestFlagToActivate(List<Flag> flags, bool cacheBestFlag)
    {
        FlagDataCouple<T> val = null;
        // A flag must have a strictly higher priority to replace the current choice. For example,
        // with A at priority 2, B at 5 and C at 5, B wins because C only ties. A flag at
        // int.MinValue can never win.
        int bestPriority = int.MinValue;

        for (int j = 0; j < flags.Count; j++)
        {
            // Null flags in the input are skipped. Only the first pair matching each flag is
            // considered, because of the breaks.
            if (flags[j] == null)
                continue;

            for (int i = 0; i < flagToDataCouples.Length; i++)
            {
                if (flagToDataCouples[i].flag == null)
                    continue;

                if (flagToDataCouples[i].flag.UniqueID == flags[j].UniqueID)
                {
                    // Cancel if priority is lower
                    if (flags[j].priority <= bestPriority)
                        break;

                    bestPriority = flags[j].priority;
                    val = flagToDataCouples[i];
                    break;
                }
            }
        }

        if (val == null)
            return null;

        if (cacheBestFlag)
            CurrentFlag = val.flag;
        return val.data;
    }

    /// <summary>
    /// Uses the same selection as Refresh but leaves CurrentFlag unchanged, and returns the default
    /// when nothing matches.
    /// </summary>
    public T GetDataDependingOnFlags(List<Flag> flags)
    {
        T newData = GetBestFlagToActivate(flags, false);

        if (newData == null)
            newData = DefaultData;

        return newData;
    }

    /// <summary>
    /// Returns the first pair matching the flag. A null or destroyed flag, or a flag with no pair,
    /// gets DefaultData.
    /// </summary>
    public T GetDataDependingOnUniqueFlag(Flag flag)
    {
        if (flag)
        {
            for (int i = 0; i < flagToDataCouples.Length; i++)
            {
                if (flagToDataCouples[i] == null) continue;
                if (flagToDataCouples[i].flag == null) continue;

                if (flagToDataCouples[i].flag.UniqueID == flag.UniqueID)
                    return flagToDataCouples[i].data;
            }
        }

        return DefaultData;
    }

    /// <summary>
    /// Adds one entry per input flag, and unmapped flags add DefaultData, so the default can appear
    /// more than once. A passed-in list is cleared and reused.
    /// </summary>
    public List<T> GetAllDataDependingOnFlags(List<Flag> flags, List<T> returnVal = null)
    {
        if (returnVal == null)
            returnVal = new List<T>();
        else
            returnVal.Clear();

        for (int i = 0; i < flags.Count; i++)
        {
            T data = GetDataDependingOnUniqueFlag(flags[i]);
            if (data != null)
                returnVal.Add(data);
        }

        return returnVal;
    }

    /// <summary>
    /// Matches the data by reference and returns the first pair's flag, or null.
    /// </summary>
    public Flag GetFlagDependingData(T data)
    {
        for (int i = 0; i < flagToDataCouples.Length; i++)
        {
            if (flagToDataCouples[i].data == data)
                return flagToDataCouples[i].flag;
        }

        return null;
    }

    public List<T> GetAllPossibleData()
    {
        List<T> returnValue = new List<T>();

        returnValue.Add(DefaultData);

        for (int i = 0; i < flagToDataCouples.Length; i++)
            returnValue.AddUniqueList(flagToDataCouples[i].data);

        return returnValue;
    }
}

[System.Serializable]
public class FlagToDataList<T, U> : GenericFlagToDataList<T, U> where T : UnityEngine.Object where U : FlagDataCouple<T>
{
    [Space]
    [SerializeField]
    [ImportantField(ImportantFieldSettings.None)]
    protected T defaultData;

    [SerializeField]
    [ImportantField(ImportantFieldSettings.ExcludeInRexflection)]
    [Tooltip("Current applied data. Change depending on flag applied. Should be same as defaultData in edit")]
    protected T currentData;

    protected Flag currentFlag;

    /// <summary>
    /// defaultData has no initializer, so this sets currentData to null. Unity serialization writes
    /// both fields after construction.
    /// </summary>
    public FlagToDataList()
    {
        currentData = defaultData;
    }
    
    public override T DefaultData
    {
        get
        {
            return defaultData;
        }
    }

    public override T CurrentData
    {
        get
        {
            return currentData;
        }
        set
        {
            currentData = value;
        }
    }

    public override Flag CurrentFlag
    {
        get
        {
            return currentFlag;
        }
        set
        {
            currentFlag = value;
        }
    }

    /// <summary>
    /// Changes only the default. CurrentData keeps its value until DefaultDataChanged or a refresh
    /// runs.
    /// </summary>
    public void SetDefaultData(T newDefault)
    {
        defaultData = newDefault;
    }
}
[System.Serializable]
public class FlagToDataListSimpleClass<T, U> : GenericFlagToDataList<T, U> where T : class, System.ICloneable, new() where U : FlagDataCouple<T>
{
    [Space]
    [SerializeField]
    [ImportantField(ImportantFieldSettings.None)]
    protected T defaultData = new T();

    [SerializeField]
    [ImportantField(ImportantFieldSettings.ExcludeInRexflection)]
    [Tooltip("Current applied data. Change depending on flag applied. Should be same as defaultData in edit")]
    protected T currentData;

    protected Flag currentFlag;

    /// <summary>
    /// The last reference assigned to CurrentData, used to skip re-cloning the same source while
    /// playing.
    /// </summary>
    private T lastAffected;
    /// <summary>
    /// Stores a clone of a fresh default, and remembers the temporary clone returned by DefaultData
    /// as lastAffected.
    /// </summary>
    public FlagToDataListSimpleClass()
    {
        CurrentData = DefaultData;
    }

    public override T DefaultData
    {
        get
        {
            // Each read returns a new clone, so callers can modify the result without affecting
            // the stored default.
            return (T)defaultData.Clone();
        }
    }

    public override T CurrentData
    {
        get
        {
            // When nothing is stored, a fresh default clone is returned but not kept.
            if (currentData == null)
                return DefaultData;
            return currentData;
        }
        set
        {
            // While playing, assigning the same reference again keeps the existing clone and any
            // changes made to it. Outside play mode every assignment clones.
            if (value != lastAffected || !Application.isPlaying)
            {
                currentData = (T)value.Clone();
                lastAffected = value;
            }
        }
    }

    public override Flag CurrentFlag
    {
        get
        {
            return currentFlag;
        }
        set
        {
            currentFlag = value;
        }
    }
}
#endregion
